/*
 * Drives a panel that lists the player's weapons and bought items, shows details for the one
 * picked, and equips or unequips them into two weapon slots and two item slots. List entries come
 * from a pool of UnitItemController instances kept in ListItem. HideAllItems deactivates them all,
 * and onGetPrefabItem hands back an inactive one or instantiates a new one, so InitArm and
 * InitItem can rebuild both lists on every show or refresh. OnShow resets the selection and slot
 * state before rebuilding. OnClickToWeapon and OnClickToItem switch the detail area between an arm
 * button group and an item button group. Equip actions go through GameManager and redraw the slots
 * on success; item changes also rebuild the whole list through OnRefreshItemUse.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using GameSupport;

public class WeaponPanel : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned by onGetPrefabItem when no pooled entry is free; it needs a UnitItemController
    /// component, since that is what gets added to the pool.
    /// </summary>
    public GameObject PrefabUnitItem;
    public PlayerUIAnimation playerAnimation;
    /// <summary>
    /// Weapon whose details are shown and which equip, unequip and upgrade act on. OnShow resets it
    /// to NONE, and OnPlayerUseNewWeapon overwrites it whenever a weapon is shown.
    /// </summary>
    public PLAYER_ARMS playerArm;
    public UIUpgradeWeaponPopup uiPopupUpgrade;
    public UIShopItemWeaponController shopItemHandle;


    [Header("Arm")]
    public Transform ArmContent;

    [Header("Item")]
    public Transform ItemContent;

    [Header("Info")]
    public Image InfoIcon;
    public Text InfoName;
    public Text InfoInfo;
    public Text InfoDescription;

    public EventTrigger btnUpgradeOn;
    public EventTrigger btnEquipOn;
    public EventTrigger btnUnEquip;

    public GameObject btnUpgradeOff;
    public GameObject btnEquipOff;

    public Text UpradeText;

    public GameObject ItemButton;
    public GameObject ArmButton;
    public EventTrigger btnShop;
    public EventTrigger btnItemEquipOn;
    public EventTrigger btnItemUnEquip;
    public GameObject btnItemEquipOff;

    [Header("Left Equip")]
    public Image EquipSlot1Icon;
    public Image EquipSlot2Icon;
    /// <summary>
    /// Weapons drawn in the left slots, refilled by InitEquipArmSlot. NONE means the slot is empty,
    /// which makes its slot button do nothing and lets OnClickToWeapon offer the active Equip
    /// button.
    /// </summary>
    PLAYER_ARMS playerArmEquipSlot1 = PLAYER_ARMS.NONE;
    PLAYER_ARMS playerArmEquipSlot2 = PLAYER_ARMS.NONE;
    public EventTrigger btnArmEquipSlot1;
    public EventTrigger btnArmEquipSlot2;
    public EventTrigger btnItemEquipSlot1;
    public EventTrigger btnItemEquipSlot2;


    [Header("Right Equip")]
    public Image EquipItemSlot1Icon;
    public Image EquipItemSlot2Icon;

    public Text txtEquipItemSlot1;
    public Text txtEquipItemSlot2;

    /// <summary>
    /// Items drawn in the right slots, filled by InitEquipItemSlot. OnClickToItem offers the active
    /// Equip button only while at least one of them is NONE.
    /// </summary>
    ITEM_TYPE ItemEquipSlot1 = ITEM_TYPE.NONE;
    ITEM_TYPE ItemEquipSlot2 = ITEM_TYPE.NONE;

    /// <summary>
    /// Current list selections. Clicking an entry of one kind unselects the highlighted entry of
    /// the other kind.
    /// </summary>
    ITEM_TYPE CurrentSelectedItem = ITEM_TYPE.NONE;
    PLAYER_ARMS CurrentSelectedArm = PLAYER_ARMS.NONE;

    /// <summary>
    /// Pool of every list entry ever created, arms and items alike. Entries are deactivated rather
    /// than destroyed, and both lookup methods search all of them, active or not.
    /// </summary>
    List<UnitItemController> ListItem = new List<UnitItemController>();

    void Start()
    {
        GameSupportUI.OnInitButton(btnUpgradeOn, onClickButtonUpgrade, "click_button");
        GameSupportUI.OnInitButton(btnEquipOn, onBtnEquipClick, "click_button");
        GameSupportUI.OnInitButton(btnUnEquip, onBtnUnEquipClick, "click_button");
        GameSupportUI.OnInitButton(btnShop, onBtnShopClick, "click_button");
        GameSupportUI.OnInitButton(btnItemEquipOn, onBtnEquipItemClick, "click_button");
        GameSupportUI.OnInitButton(btnItemUnEquip, onBtnUnEquipItemClick, "click_button");


        GameSupportUI.OnInitButton(btnArmEquipSlot1, onBtnArmEquipSlot1Click, "click_button");
        GameSupportUI.OnInitButton(btnArmEquipSlot2, onBtnArmEquipSlot2Click, "click_button");

        GameSupportUI.OnInitButton(btnItemEquipSlot1, onBtnItemEquipSlot1Click, "click_button");
        GameSupportUI.OnInitButton(btnItemEquipSlot2, onBtnItemEquipSlot2Click, "click_button");
    }

    /// <summary>
    /// Clears every selection and slot field before rebuilding, because InitArm falls back to the
    /// sword only while playerArm is still NONE.
    /// </summary>
    public void OnShow()
    {
        Debug.Log("WeaponPanel.OnShow");
        HideAllItems();
        CurrentSelectedItem = ITEM_TYPE.NONE;
        CurrentSelectedArm = PLAYER_ARMS.NONE;

        playerArmEquipSlot1 = PLAYER_ARMS.NONE;
        playerArmEquipSlot2 = PLAYER_ARMS.NONE;
        playerArm = PLAYER_ARMS.NONE;

        ItemEquipSlot1 = ITEM_TYPE.NONE;
        ItemEquipSlot2 = ITEM_TYPE.NONE;

        this.gameObject.SetActive(true);

        InitArm();
        InitItem();
        InitEquipArmSlot();
        InitEquipItemSlot();
    }

    private void onBtnShopClick() 
    {
        shopItemHandle.OnShow(FocusPanel.OTHER);
    }

    /// <summary>
    /// The sword is never unequipped, hence the early return. On success the button pair flips to
    /// Equip, the slots are redrawn from GameManager, and the list entry's equipped mark is
    /// cleared; a false result changes nothing.
    /// </summary>
    private void onBtnUnEquipClick()
    {
        Debug.Log("onClickButtonUnEquip");

        if (playerArm == PLAYER_ARMS.SWORD) return;

        bool result = GameManager.Instance.OnUnEquipArm(playerArm);
        if (result)
        {
            btnEquipOn.gameObject.SetActive(true);
            btnUnEquip.gameObject.SetActive(false);
            InitEquipArmSlot();
            GetUnitItemControllerByType(playerArm).OnEqip(false);

        }
    }

    private void onClickButtonUpgrade()
    {
        uiPopupUpgrade.OnShow(playerArm);


    }

    /// <summary>
    /// After GameManager accepts the change, an active map screen is notified through
    /// OnUnUseItemSuccess, then OnRefreshItemUse rebuilds the slots and lists.
    /// </summary>
    private void onBtnUnEquipItemClick()
    {
        bool result = GameManager.Instance.OnUnEquipedItem(CurrentSelectedItem);
        if (result)
        {
            if (UIMapHandle.Instance != null && UIMapHandle.Instance.gameObject.activeSelf)
            {
                UIMapHandle.Instance.OnUnUseItemSuccess();
            }
            OnRefreshItemUse();
        }
    }

    /// <summary>
    /// Same flow as onBtnUnEquipItemClick, but for equipping the selected item; nothing on screen
    /// changes when GameManager returns false.
    /// </summary>
    private void onBtnEquipItemClick()
    {
        bool result = GameManager.Instance.OnEquipItem(CurrentSelectedItem);
        if (result)
        {
            if (UIMapHandle.Instance != null && UIMapHandle.Instance.gameObject.activeSelf)
            {
                UIMapHandle.Instance.OnUseItemSuccess();
            }
            OnRefreshItemUse();

        }
    }

    /// <summary>
    /// Shows details for a bought item and picks one item button: Unequip when the model's state is
    /// 1, Equip when at least one item slot is NONE, otherwise the disabled Equip. Any highlighted
    /// weapon is unselected, but CurrentSelectedArm keeps its value.
    /// </summary>
    public void OnClickToItem(ITEM_TYPE ItemType)
    {
        ItemButton.SetActive(true);
        ArmButton.SetActive(false);
        // The previous item is unselected only when it differs, so clicking the same item twice
        // never calls OnUnselected on it.
        if (ItemType != CurrentSelectedItem && CurrentSelectedItem != ITEM_TYPE.NONE)
        {
            GetUnitItemControllerByType(CurrentSelectedItem).OnUnselected();
        }


        if (CurrentSelectedArm != PLAYER_ARMS.NONE)
        {
            GetUnitItemControllerByType(CurrentSelectedArm).OnUnselected();
        }

        CurrentSelectedItem = ItemType;
        ModelItem model = GameManager.Instance.OnGetModelItem(ItemType);

        // Icons come from the map resource holder when one exists, otherwise from the home one;
        // the same choice repeats for every sprite in this class.
        if (ResourceMapHandle.Instance != null)
        {
            InfoIcon.sprite = ResourceMapHandle.Instance.OnGetIconItem(ItemType);
        }
        else
        {
            InfoIcon.sprite = ResourceHomeHandle.Instance.OnGetIconItem(ItemType);
        }

        InfoIcon.SetNativeSize();

        InfoName.text = model.name;

        InfoDescription.text = model.description;

        InfoInfo.text = "Quantity : " + model.quantity.get().ToString();

        btnItemEquipOn.gameObject.SetActive(false);
        btnItemUnEquip.gameObject.SetActive(false);
        btnItemEquipOff.SetActive(false);


        // Example: with slot 1 holding an item and slot 2 NONE, an item that is not equipped gets
        // the active Equip button.
        if (model.state == (int)TYPE_USE_ITEM.USED)
        {
            btnItemUnEquip.gameObject.SetActive(true);
        }
        else
        {
            if (ItemEquipSlot1 == ITEM_TYPE.NONE || ItemEquipSlot2 == ITEM_TYPE.NONE)
            {
                btnItemEquipOn.gameObject.SetActive(true);
            }
            else
            {
                btnItemEquipOff.SetActive(true);
            }
        }

    }

    /// <summary>
    /// All action buttons are hidden first, so only the ones chosen below end up visible, and the
    /// arm button group replaces the item group.
    /// </summary>
    public void OnClickToWeapon(PLAYER_ARMS ArmType)
    {

        btnUpgradeOn.gameObject.SetActive(false);
        btnUpgradeOff.gameObject.SetActive(false);
        btnEquipOn.gameObject.SetActive(false);
        btnEquipOff.gameObject.SetActive(false);
        btnUnEquip.gameObject.SetActive(false);

        btnItemEquipOn.gameObject.SetActive(false);
        btnItemUnEquip.gameObject.SetActive(false);
        btnItemEquipOff.SetActive(false);

        ItemButton.SetActive(false);
        ArmButton.SetActive(true);


        // Must run before playerArm is read or reassigned anywhere below; see
        // OnPlayerUseNewWeapon.
        OnPlayerUseNewWeapon(ArmType);

        if (ArmType != CurrentSelectedArm)
        {
            if (CurrentSelectedArm != PLAYER_ARMS.NONE)
            {
                GetUnitItemControllerByType(CurrentSelectedArm).OnUnselected();
            }
        }
        if (CurrentSelectedItem != ITEM_TYPE.NONE)
        {
            GetUnitItemControllerByType(CurrentSelectedItem).OnUnselected();
        }

        CurrentSelectedArm = ArmType;

        // Sets up the chosen entry again with the same values InitArm gave it.
        GetUnitItemControllerByType(CurrentSelectedArm).SetupData(ITEM_TYPE.NONE, CurrentSelectedArm, this.gameObject);


        // Guns and the sword read their data from different models; only guns can be equipped or
        // unequipped here.
        if (ArmType != PLAYER_ARMS.SWORD)
        {

            ModelGun model = GameManager.Instance.OnGetPlayerGun(ArmType);

            if (ResourceMapHandle.Instance != null)
            {
                InfoIcon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(ArmType);
            }
            else
            {
                InfoIcon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(ArmType);
            }
            InfoIcon.SetNativeSize();

            InfoName.text = model.name;

            InfoDescription.text = "*Damage : " + model.modelBullet.damage.ToString() + "\n" + model.description;

            // levelDamage counts from 0, so 0 shows Level 1 and 9 shows Level 10. At 9 or more the
            // upgrade button is swapped for its disabled version.
            InfoInfo.text = "Level : " + (model.levelDamage + 1);

            if (model.levelDamage >= 9)
            {
                btnUpgradeOff.gameObject.SetActive(true);
            }
            else
            {
                btnUpgradeOn.gameObject.SetActive(true);
            }

            // equipState 1 means equipped, which gives Unequip. Otherwise Equip is active only
            // while a weapon slot is empty; with both slots filled, an unequipped gun gets the
            // disabled Equip.
            if (model.equipState == (int)TYPE_USE_ITEM.USED)
            {
                btnUnEquip.gameObject.SetActive(true);
            }
            else
            {
                if (playerArmEquipSlot1 == PLAYER_ARMS.NONE || playerArmEquipSlot2 == PLAYER_ARMS.NONE)
                {
                    btnEquipOn.gameObject.SetActive(true);
                }
                else
                {
                    btnEquipOff.gameObject.SetActive(true);
                }
            }


        }
        else
        {
            ModelSword model = GameManager.Instance.modelSword;

            if (ResourceMapHandle.Instance != null)
            {
                InfoIcon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(ArmType);
            }
            else
            {
                InfoIcon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(ArmType);
            }
            InfoIcon.SetNativeSize();

            InfoName.text = model.name;

            InfoDescription.text = "*Damage : " + model.damage.ToString() + "\n" + model.description;

            InfoInfo.text = "Level : " + (model.levelDamage + 1);
            if (model.levelDamage >= 9)
            {
                btnUpgradeOff.gameObject.SetActive(true);
            }
            else
            {
                btnUpgradeOn.gameObject.SetActive(true);
            }

            // The sword always shows the disabled Equip button, matching the early return in
            // onBtnUnEquipClick.
            btnEquipOff.SetActive(true);
        }

        playerArm = ArmType;



    }

    public void OnPlayAnimationStrong()
    {

        playerAnimation.OnPlayAnimationStrong();
    }

    public void OnPlayAnimationSpeed()
    {


        playerAnimation.OnPlayAnimationSpeed();
    }


    public void OnPlayAnimationHP()
    {
        playerAnimation.OnPlayAnimationHP();
    }

    /// <summary>
    /// Order matters: the animation receives the previous playerArm and the new one before the
    /// field is overwritten.
    /// </summary>
    public void OnPlayerUseNewWeapon(PLAYER_ARMS _playerArm)
    {
        playerAnimation.OnUseNewArm(playerArm, _playerArm);
        playerArm = _playerArm;
    }

    /// <summary>
    /// Plays the attack animation for whichever weapon playerArm currently holds.
    /// </summary>
    public void OnShowArmAttack()
    {
        onPlayAnimation(playerArm);
    }

    void onPlayAnimation(PLAYER_ARMS arm)
    {
        playerAnimation.OnPlayAnimation(arm);
    }

    /// <summary>
    /// Reads item slots 0 and 1 from GameManager and redraws the right-hand slots. Both icons start
    /// as the empty-item sprite and both counts as "x0". When slot 0 is empty but slot 1 holds an
    /// item, that item is drawn in the first slot and the second is shown empty, so a lone item
    /// always sits on the left.
    /// </summary>
    private void InitEquipItemSlot()
    {

        txtEquipItemSlot1.text = "x0";
        txtEquipItemSlot2.text = "x0";

        ModelItem modelSlot1 = GameManager.Instance.OnGetModelItems(0);
        ModelItem modelSlot2 = GameManager.Instance.OnGetModelItems(1);

        if (ResourceMapHandle.Instance != null)
        {
            EquipItemSlot1Icon.sprite = ResourceMapHandle.Instance.spriteItemNull;
            EquipItemSlot2Icon.sprite = ResourceMapHandle.Instance.spriteItemNull;
        }
        else
        {
            EquipItemSlot1Icon.sprite = ResourceHomeHandle.Instance.spriteItemNull;
            EquipItemSlot2Icon.sprite = ResourceHomeHandle.Instance.spriteItemNull;
        }


        // Both empty: the slot fields are cleared and the icon sizes are reset.
        if (modelSlot1.type == ITEM_TYPE.NONE && modelSlot2.type == ITEM_TYPE.NONE)
        {
            ItemEquipSlot1 = ITEM_TYPE.NONE;
            ItemEquipSlot2 = ITEM_TYPE.NONE;
            EquipItemSlot1Icon.SetNativeSize();
            EquipItemSlot2Icon.SetNativeSize();

        }
        else if (modelSlot1.type == ITEM_TYPE.NONE && modelSlot2.type != ITEM_TYPE.NONE)
        {
            // Example: slot 0 NONE and slot 1 holding an item with quantity 3 gives ItemEquipSlot1
            // set to that item, the first label "x3", and the second label's parent hidden.
            ItemEquipSlot1 = modelSlot2.type;
            ItemEquipSlot2 = ITEM_TYPE.NONE;
            if (ResourceMapHandle.Instance != null)
            {
                EquipItemSlot1Icon.sprite = ResourceMapHandle.Instance.OnGetIconItem(ItemEquipSlot1);
            }
            else
            {
                EquipItemSlot1Icon.sprite = ResourceHomeHandle.Instance.OnGetIconItem(ItemEquipSlot1);
            }
            EquipItemSlot1Icon.SetNativeSize();
            EquipItemSlot2Icon.SetNativeSize();

            txtEquipItemSlot1.gameObject.transform.parent.gameObject.SetActive(true);
            txtEquipItemSlot1.text = "x" + modelSlot2.quantity.get().ToString();

            txtEquipItemSlot2.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Slot 0 holds an item, so both slots are copied in order and both count labels are
            // shown.
            ItemEquipSlot1 = modelSlot1.type;
            ItemEquipSlot2 = modelSlot2.type;
            if (ResourceMapHandle.Instance != null)
            {
                EquipItemSlot1Icon.sprite = ResourceMapHandle.Instance.OnGetIconItem(ItemEquipSlot1);
                EquipItemSlot2Icon.sprite = ResourceMapHandle.Instance.OnGetIconItem(ItemEquipSlot2);

            }
            else
            {
                EquipItemSlot1Icon.sprite = ResourceHomeHandle.Instance.OnGetIconItem(ItemEquipSlot1);
                EquipItemSlot2Icon.sprite = ResourceHomeHandle.Instance.OnGetIconItem(ItemEquipSlot2);
            }

            EquipItemSlot1Icon.SetNativeSize();
            EquipItemSlot2Icon.SetNativeSize();


            txtEquipItemSlot1.gameObject.transform.parent.gameObject.SetActive(true);
            txtEquipItemSlot1.text = "x" + modelSlot1.quantity.get().ToString();

            txtEquipItemSlot2.gameObject.transform.parent.gameObject.SetActive(true);
            txtEquipItemSlot2.text = "x" + modelSlot2.quantity.get().ToString();
        }
    }
    /// <summary>
    /// Redraws the left weapon slots from the equipped list. Entry 0 is never placed in a slot: a
    /// count of 1 leaves both slots empty, 2 fills slot 1 from entry 1, and 3 fills both from
    /// entries 1 and 2. Any other count only resets the two fields and leaves the icons as they
    /// were.
    /// </summary>
    private void InitEquipArmSlot()
    {

        List<PLAYER_ARMS> arms = GameManager.Instance.OnGetListArmEquiped();
        playerArmEquipSlot1 = PLAYER_ARMS.NONE;
        playerArmEquipSlot2 = PLAYER_ARMS.NONE;
        switch (arms.Count)
        {
            case 1:
                if (ResourceMapHandle.Instance != null)
                {
                    EquipSlot1Icon.sprite = ResourceMapHandle.Instance.spriteWeaponNull;
                    EquipSlot2Icon.sprite = ResourceMapHandle.Instance.spriteWeaponNull;

                }
                else
                {
                    EquipSlot1Icon.sprite = ResourceHomeHandle.Instance.spriteWeaponNull;
                    EquipSlot2Icon.sprite = ResourceHomeHandle.Instance.spriteWeaponNull;
                }

                break;
            case 2:
                playerArmEquipSlot1 = arms[1];

                EquipSlot1Icon.gameObject.SetActive(true);
                if (ResourceMapHandle.Instance != null)
                {
                    EquipSlot1Icon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot1);

                    EquipSlot2Icon.sprite = ResourceMapHandle.Instance.spriteWeaponNull;

                }
                else
                {
                    EquipSlot1Icon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot1);

                    EquipSlot2Icon.sprite = ResourceHomeHandle.Instance.spriteWeaponNull;

                }
                break;
            case 3:
                playerArmEquipSlot1 = arms[1];

                EquipSlot1Icon.gameObject.SetActive(true);

                playerArmEquipSlot2 = arms[2];

                EquipSlot2Icon.gameObject.SetActive(true);


                if (ResourceMapHandle.Instance != null)
                {
                    EquipSlot2Icon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot2);
                    EquipSlot1Icon.sprite = ResourceMapHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot1);

                }
                else
                {
                    EquipSlot2Icon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot2);
                    EquipSlot1Icon.sprite = ResourceHomeHandle.Instance.OnGetIconWeaponArm(playerArmEquipSlot1);

                }

                break;

        }


    }

    /// <summary>
    /// Adds the sword entry first, then one entry per gun type, skipping SWORD so it is not listed
    /// twice. Entries for guns with equipState 1 get OnClickItem, and the sword entry gets it only
    /// if playerArm is still NONE afterwards. OnShow resets playerArm first but OnRefreshItemUse
    /// does not, so the sword fallback is skipped on refresh.
    /// </summary>
    private void InitArm()
    {

        UnitItemController item = onGetPrefabItem();
        // A pooled entry may still sit under the other list, so every reuse sets its parent again.
        item.gameObject.transform.SetParent(ArmContent.transform);
        item.SetupData(ITEM_TYPE.NONE, PLAYER_ARMS.SWORD, this.gameObject);

        foreach (PLAYER_ARMS type in GameManager.Instance.MODELPLAYERARM.ListGunType)
        {
            if (type != PLAYER_ARMS.SWORD)
            {
                UnitItemController gunItem = onGetPrefabItem();
                gunItem.gameObject.transform.SetParent(ArmContent.transform);
                gunItem.SetupData(ITEM_TYPE.NONE, type, this.gameObject);

                ModelGun modelGunItem = GameManager.Instance.OnGetPlayerGun(type);

                if (modelGunItem.equipState == (int)TYPE_USE_ITEM.USED)
                {
                    gunItem.OnClickItem();

                }
            }
        }
        if (playerArm == PLAYER_ARMS.NONE)
        {
            GetUnitItemControllerByType(PLAYER_ARMS.SWORD).OnClickItem();
        }

    }

    /// <summary>
    /// Creates one entry per bought item ID under ItemContent, each set up with PLAYER_ARMS.NONE as
    /// its arm.
    /// </summary>
    private void InitItem()
    {

        foreach (ITEM_TYPE type in GameManager.Instance.MODELPLAYERITEM.ListItemBoughtID)
        {
            UnitItemController itemBought = onGetPrefabItem();
            itemBought.gameObject.transform.SetParent(ItemContent.transform);
            itemBought.SetupData(type, PLAYER_ARMS.NONE, this.gameObject);
        }
    }

    /// <summary>
    /// Only deactivates; entries stay in ListItem for onGetPrefabItem to reuse.
    /// </summary>
    void HideAllItems()
    {
        foreach (UnitItemController item in ListItem)
        {
            if (item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive pooled entry after activating it, or instantiates PrefabUnitItem
    /// and adds it to the pool. Callers must reparent and set up the result, since a reused entry
    /// keeps its previous parent.
    /// </summary>
    private UnitItemController onGetPrefabItem()
    {
        if (ListItem.Count > 0)
        {
            foreach (UnitItemController item in ListItem)
            {
                if (!item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    return item;
                }
            }
        }
        UnitItemController itemView = Instantiate(PrefabUnitItem).GetComponent<UnitItemController>();
        ListItem.Add(itemView);
        return itemView;
    }
    /// <summary>
    /// Linear search of the whole pool, hidden entries included; returns the first entry whose
    /// ItemType matches, or null when none does.
    /// </summary>
    public UnitItemController GetUnitItemControllerByType(ITEM_TYPE ItemType)
    {
        foreach (UnitItemController item in ListItem)
        {
            if (item.ItemType == ItemType)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing while the panel is inactive. Item slots are rebuilt before the lists and before
    /// OnClickToItem, because that method picks the Equip button from ItemEquipSlot1 and
    /// ItemEquipSlot2. The current item is then selected again to redraw its details.
    /// </summary>
    public void OnRefreshItemUse()
    {
        if (this.gameObject.activeSelf)
        {
            InitEquipItemSlot();
            HideAllItems();
            InitArm();
            InitItem();

            OnClickToItem(CurrentSelectedItem);
        }
    }

    /// <summary>
    /// Same search by ArmType; returns null when no entry matches.
    /// </summary>
    public UnitItemController GetUnitItemControllerByType(PLAYER_ARMS ArmType)
    {
        foreach (UnitItemController item in ListItem)
        {
            if (item.ArmType == ArmType)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Slot buttons open the weapon held in that slot; an empty slot does nothing.
    /// </summary>
    void onBtnArmEquipSlot1Click()
    {
        if (playerArmEquipSlot1 != PLAYER_ARMS.NONE)
        {
            OnClickToWeapon(playerArmEquipSlot1);
        }
    }

    void onBtnArmEquipSlot2Click()
    {
        if (playerArmEquipSlot2 != PLAYER_ARMS.NONE)
        {
            OnClickToWeapon(playerArmEquipSlot2);
        }
    }

    /// <summary>
    /// Same for the item slots: an empty slot ignores the click.
    /// </summary>
    void onBtnItemEquipSlot1Click()
    {
        if (ItemEquipSlot1 != ITEM_TYPE.NONE)
        {
            OnClickToItem(ItemEquipSlot1);
        }
    }



    void onBtnItemEquipSlot2Click()
    {
        if (ItemEquipSlot2 != ITEM_TYPE.NONE)
        {
            OnClickToItem(ItemEquipSlot2);
        }
    }

    /// <summary>
    /// Equips the shown weapon. On success the button pair flips to Unequip, the slots are redrawn,
    /// and the list entry is marked equipped; a false result leaves everything unchanged.
    /// </summary>
    void onBtnEquipClick()
    {
        Debug.Log("onClickButtonEquip");

        bool result = GameManager.Instance.OnEquipArm(playerArm);
        if (result)
        {
            btnEquipOn.gameObject.SetActive(false);
            btnUnEquip.gameObject.SetActive(true);
            InitEquipArmSlot();
            GetUnitItemControllerByType(playerArm).OnEqip(true);

        }
    }
}
