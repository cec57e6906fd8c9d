/*
 * Drives the equipment screens and GameManager's equip rules as a player would: opening the popup
 * from home and from the map, buying in the shop, previewing, equipping and upgrading weapons, and
 * the limits on slots and gold. Listed and Pick find list rows by component under a content
 * transform and click them. Every test boots to home with the story seen; OnSaveGameGold adds to
 * the balance, so passing 50 minus the current gold leaves exactly 50.
 */
using System.Linq;
using GameSupport;
using UnityEngine;
using Xunit;

public class EquipTests
{
    static UnitItemController[] Listed(Transform content)
    {
        // Unity returns only active rows by default, in hierarchy order, which the sword-then-bow
        // check relies on.
        return content.GetComponentsInChildren<UnitItemController>();
    }

    static void Pick(WeaponPanel panel, PLAYER_ARMS arm)
    {
        // First throws when the arm is not listed, so a missing row fails the test at once.
        Listed(panel.ArmContent).First(item => item.ArmType == arm).OnClickItem();
    }

    [Fact]
    public void EquipmentPopupOpensItsTabsFromHomeAndRefreshesTheMapOnHide()
    {
        World.Boot(("Story", 1));
        UIEquipPanel popup = World.Find<UIEquipPanel>("UIEquipPanel");
        // Opening from home pushes Equip onto the home UI stack; tab buttons swap the active
        // panel, and hiding empties the stack.
        popup.OnShow(FocusPanel.WEAPON);
        Assert.Equal(HOME_PANEL_UI.Equip, UIHomeHandle.Instance.currentUI.Peek());
        Assert.Equal(GameManager.Instance.gold.ToString("#,##0"), popup.lbGold.text);
        World.Click(popup.btnStickmanDeactive);
        Assert.True(popup.stickmanPanel.gameObject.activeSelf);
        Assert.False(popup.weaponPanel.gameObject.activeSelf);
        World.Click(popup.btnSkillDeactive);
        Assert.StartsWith("Flash", popup.skillPanel.listTxtSpell[0].text);
        popup.OnHide();
        Assert.Empty(UIHomeHandle.Instance.currentUI);

        UIEquip equip = World.Find<UIEquip>("UIEquip");
        // Reactivating UIEquip after Back keeps the stickman tab and redraws gold changed while it
        // was hidden.
        equip.gameObject.SetActive(true);
        World.Click(equip.btnStickmanDeactive.transform);
        equip.OnClickBackButton();
        GameManager.Instance.OnSaveGameGold(10);
        equip.gameObject.SetActive(true);
        Assert.True(equip.stickmanPanel.gameObject.activeSelf);
        Assert.Equal(GameManager.Instance.gold.ToString("#,##0"), equip.lbGold.text);

        World.Load("3.Map");
        popup = World.Find<UIEquipPanel>("UIEquipPanel");
        // On the map the popup sets the map panel state instead; unequipping the bow and hiding
        // returns to LEVEL and hides arm icon 1.
        popup.OnShow(FocusPanel.WEAPON);
        Assert.Equal(EnumStorage.MAP_PANEL_UI.POPUP_EQUIP, UIMapHandle.Instance.mapPanel);
        Pick(popup.weaponPanel, PLAYER_ARMS.BOW);
        World.Click(popup.weaponPanel.btnUnEquip);
        popup.OnHide();
        Assert.Equal(EnumStorage.MAP_PANEL_UI.LEVEL, UIMapHandle.Instance.mapPanel);
        Assert.Empty(UIMapHandle.Instance.currentUI);
        Assert.False(UIMapHandle.Instance.uiLevelHandle.listImgArm[1].gameObject.activeSelf);
    }

    [Fact]
    public void WeaponPanelBuysEquipsAndUpgradesToLevelTen()
    {
        World.Boot(("Story", 1));
        // Pays for the blood box and the AK47 bought below.
        GameManager.Instance.OnSaveGameGold(5000);
        WeaponPanel panel = World.Find<UIEquipPanel>("UIEquipPanel").weaponPanel;
        World.Find<UIEquipPanel>("UIEquipPanel").OnShow(FocusPanel.WEAPON);
        Assert.Equal(new[] { PLAYER_ARMS.SWORD, PLAYER_ARMS.BOW }, Listed(panel.ArmContent).Select(item => item.ArmType));
        Assert.Equal("Bow", panel.InfoName.text);

        World.Click(panel.btnShop);
        UIShopItemWeaponController shop = panel.shopItemHandle;
        Listed(shop.Content).First(item => item.ItemType == ITEM_TYPE.BLOOD_BOX).OnClickItem();
        shop.OnBuy();
        shop.OnShow(FocusPanel.WEAPON);
        Listed(shop.Content).First(item => item.ArmType == PLAYER_ARMS.AK47).OnClickItem();
        shop.OnBuy();
        Assert.Contains(PLAYER_ARMS.AK47, Listed(panel.ArmContent).Select(item => item.ArmType));

        Pick(panel, PLAYER_ARMS.AK47);
        Spine.AnimationState preview = panel.playerAnimation.skeletonBody.AnimationState;
        // Picking a weapon first plays the drop animation of the one shown before, then by 30
        // frames the new idle; the attack preview plays within 5 frames and logs its sound.
        Assert.Equal("drop_bow", preview.GetCurrent(0).Animation.Name);
        Engine.Frames(30);
        Assert.Equal("idle_ak47", preview.GetCurrent(0).Animation.Name);
        panel.OnShowArmAttack();
        Engine.Frames(5);
        Assert.Equal("atk_ak47", preview.GetCurrent(0).Animation.Name);
        Assert.Contains("Sound: Sounds/ak47", World.Lines);
        World.Click(panel.btnEquipOn);
        Listed(panel.ItemContent).First(item => item.ItemType == ITEM_TYPE.BLOOD_BOX).OnClickItem();
        World.Click(panel.btnItemEquipOn);
        // The AK47 takes the third weapon slot and the blood box item slot 0 with count x1, while
        // the second item slot keeps the empty sprite.
        Assert.Equal(new[] { PLAYER_ARMS.SWORD, PLAYER_ARMS.BOW, PLAYER_ARMS.AK47 }, GameManager.Instance.OnGetListArmEquiped());
        Assert.Equal(ITEM_TYPE.BLOOD_BOX, GameManager.Instance.OnGetModelItems(0).type);
        Assert.Equal("x1", panel.txtEquipItemSlot1.text);
        Assert.Equal("spriteItemNull", panel.EquipItemSlot2Icon.sprite.name);

        World.Click(panel.btnArmEquipSlot2);
        World.Click(panel.btnUpgradeOn);
        // After selecting slot 2, ten upgrades show level 10 with only the disabled upgrade button
        // visible.
        for (int i = 0; i < 10; i++) panel.uiPopupUpgrade.OnUpgrade();
        Assert.Equal("Level : 10", panel.InfoInfo.text);
        Assert.True(panel.btnUpgradeOff.activeSelf);
        Assert.False(panel.btnUpgradeOn.gameObject.activeSelf);
    }

    [Fact]
    public void EquipRulesKeepTheSwordAndTwoWeaponSlotsAndTheItemSlotOrder()
    {
        World.Boot(("Story", 1));
        GameManager manager = GameManager.Instance;
        manager.OnAddNewArm(PLAYER_ARMS.AK47);
        manager.OnAddNewArm(PLAYER_ARMS.PISTOL);
        // With sword and bow equipped, the AK47 fills the last slot, the pistol is then refused, a
        // never-added gun is refused and the sword cannot be removed.
        Assert.True(manager.OnEquipArm(PLAYER_ARMS.AK47));
        Assert.False(manager.OnEquipArm(PLAYER_ARMS.PISTOL));
        Assert.False(manager.OnEquipArm(PLAYER_ARMS.NUCLEAR_GUN));
        Assert.False(manager.OnUnEquipArm(PLAYER_ARMS.SWORD));

        WeaponPanel panel = World.Find<UIEquipPanel>("UIEquipPanel").weaponPanel;
        World.Find<UIEquipPanel>("UIEquipPanel").OnShow(FocusPanel.WEAPON);
        Pick(panel, PLAYER_ARMS.PISTOL);
        // The pistol shows the disabled equip button, and unequip on the sword leaves it first.
        Assert.True(panel.btnEquipOff.activeSelf);
        Pick(panel, PLAYER_ARMS.SWORD);
        World.Click(panel.btnUnEquip);
        Assert.Equal(PLAYER_ARMS.SWORD, manager.OnGetListArmEquiped()[0]);

        manager.OnAddItem(ITEM_TYPE.IRON, 1);
        manager.OnAddItem(ITEM_TYPE.BLOOD_BOX, 2);
        manager.OnAddItem(ITEM_TYPE.SHOE_SPEED, 1);
        // Iron and blood box fill the two item slots and speed shoes are refused; removing iron
        // empties slot 0, after which the panel shows x2 and hides its second slot.
        Assert.True(manager.OnEquipItem(ITEM_TYPE.IRON));
        Assert.True(manager.OnEquipItem(ITEM_TYPE.BLOOD_BOX));
        Assert.False(manager.OnEquipItem(ITEM_TYPE.SHOE_SPEED));
        Assert.True(manager.OnUnEquipedItem(ITEM_TYPE.IRON));
        Assert.Equal(ITEM_TYPE.NONE, manager.OnGetModelItems(0).type);
        panel.OnShow();
        Assert.Equal("x2", panel.txtEquipItemSlot1.text);
        Assert.False(panel.txtEquipItemSlot2.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeNeedsGold()
    {
        World.Boot(("Story", 1));
        GameManager.Instance.OnSaveGameGold(50 - GameManager.Instance.gold);
        WeaponPanel panel = World.Find<UIEquipPanel>("UIEquipPanel").weaponPanel;
        World.Find<UIEquipPanel>("UIEquipPanel").OnShow(FocusPanel.WEAPON);
        World.Click(panel.btnUpgradeOn);
        // With 50 gold the upgrade is refused: the bow's damage level stays 0 and no gold is
        // taken.
        panel.uiPopupUpgrade.OnUpgrade();
        Assert.Equal(0, GameManager.Instance.OnGetPlayerGun(PLAYER_ARMS.BOW).levelDamage);
        Assert.Equal(50, GameManager.Instance.gold);
    }
}
