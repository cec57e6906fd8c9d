/*
 * Fills a slot from an item or weapon type and reports taps back to a receiving object by Unity
 * message. SetupData must run first: it stores the types and receiver that OnClickItem reads,
 * hides every tag, then shows only those the game data calls for. The owning screen can later
 * toggle the highlight and tags through the remaining methods.
 */
using GameSupport;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnitItemController : MonoBehaviour
{
    public GameObject RecieveMessage;
    public Image Icon;
    public Text Number;
    public Text levelWeapon;

    public GameObject EquipedTag;
    public GameObject BroughtTag;

    public GameObject HightLight;

    public ITEM_TYPE ItemType;
    public PLAYER_ARMS ArmType;

    /// <summary>
    /// Read only during SetupData; in the shop a gun shows the bought tag instead of its equipped
    /// state and level.
    /// </summary>
    private bool inShop = false;

    public void SetupData(ITEM_TYPE ItemType, PLAYER_ARMS ArmType, GameObject RecieveMessage, bool inShop = false) {

        this.inShop = inShop;

        // Everything starts hidden so a reused slot drops its earlier state; if both types are
        // NONE, nothing is shown again.
        HightLight.SetActive(false);
        EquipedTag.SetActive(false);
        BroughtTag.SetActive(false);

        levelWeapon.gameObject.SetActive(false);

        this.ItemType = ItemType;
        this.ArmType = ArmType;
        this.RecieveMessage = RecieveMessage;

        // An item type wins over a weapon type when both are set.
        if (ItemType != ITEM_TYPE.NONE) {
            // Icons come from the map handle when it exists, else from the home handle.
            if (ResourceMapHandle.Instance != null) {
                Icon.sprite = ResourceMapHandle.Instance.OnGetIconItem(ItemType);
            } else {
                Icon.sprite = ResourceHomeHandle.Instance.OnGetIconItem(ItemType);
            }   
           
            Number.gameObject.transform.parent.gameObject.SetActive(true);
            ModelItem modelItem = GameManager.Instance.OnGetModelItem(ItemType);
            if (modelItem.state == (int)TYPE_USE_ITEM.USED) {
                EquipedTag.SetActive(true);
            }
			Number.text = "X" + modelItem.quantity.get().ToString();
        } else if (ArmType != PLAYER_ARMS.NONE) {
            if (ResourceMapHandle.Instance != null) {
                Icon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(ArmType);
            } else {
                Icon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(ArmType);
            }
            
            Number.gameObject.transform.parent.gameObject.SetActive(false);

            // Guns in this list use their own data; any other weapon reads the sword model.
            if (GameManager.Instance.MODELPLAYERARM.ListGunType.Contains(ArmType)) {
                ModelGun gun = GameManager.Instance.OnGetPlayerGun(ArmType);
                if (!inShop) {
                    if (gun.equipState == (int)TYPE_USE_ITEM.USED) {
                        EquipedTag.SetActive(true);
                    }
                } else {
                    BroughtTag.SetActive(true);
                }
                if (!inShop) {
                    levelWeapon.gameObject.SetActive(true);
                    // Shows one above levelDamage, so levelDamage 0 reads +1.
                    levelWeapon.text = "+" + (gun.levelDamage + 1).ToString();
                }
                
            } else {
                if (!inShop) {
                    // Outside the shop a non-gun weapon is always tagged equipped.
                    EquipedTag.SetActive(true);
                }
                
                if (!inShop) {
                    levelWeapon.gameObject.SetActive(true);
                    levelWeapon.text = "+" + (GameManager.Instance.modelSword.levelDamage + 1).ToString();
                }
                
            }
        }

        Icon.SetNativeSize();
        gameObject.transform.localScale = Vector3.one;
    }

    public void OnClickItem() {
        // Send message to controller
        if(ItemType != ITEM_TYPE.NONE) {
            // With DontRequireReceiver, a receiver lacking the handler is ignored without an
            // error.
            RecieveMessage.SendMessage("OnClickToItem", ItemType, SendMessageOptions.DontRequireReceiver);
        } else {
            // Reached whenever the item type is NONE, even when the weapon type is NONE too.
            RecieveMessage.SendMessage("OnClickToWeapon", ArmType, SendMessageOptions.DontRequireReceiver);
        }
        
        // Stays on until OnUnselected or SetupData hides it.
        HightLight.SetActive(true);
    }

    public void OnUnselected() {
        HightLight.SetActive(false);
    }

    public void OnEqip(bool isEquiped) {
        EquipedTag.SetActive(isEquiped);
    }

    public void OnBought() {
        BroughtTag.SetActive(true);
    }
}
