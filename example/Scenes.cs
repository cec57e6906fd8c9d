// The host's scenes. Unity scene files are not rebuilt: each scene is a short table of objects and
// their components, built in code when the scene loads. A reference field the table leaves unset is
// filled the way the editor would have it: a child object named after the field (a field of an
// enclosing component's type points at that component, lists get the count below), a Sprite gets a
// blank placeholder named after the field, a LayerMask every layer, and a prefab field a template
// outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using GameSupport;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The layer that enemies are put on. The masks 1 &lt;&lt; LayerMonster equal 256 and select
    /// that layer only.
    /// </summary>
    public const int LayerMonster = 8;

    /// <summary>
    /// The stats server's address (--stats), set on NetworkManager. It points at this machine unless
    /// --stats names another, so no run reaches the address in APIConstant; null keeps that default.
    /// </summary>
    public static string statsUrl = "http://127.0.0.1:8085/api/StickmanAndZombie";

    /// <summary>
    /// Fill walks and fills fields only on component types defined in this assembly.
    /// </summary>
    static readonly Assembly game = typeof(GameManager).Assembly;

    /// <summary>
    /// Element counts for list fields, looked up by field name. A list is populated only when it is
    /// empty and its element type is an object or component. Lists named nowhere here stay empty.
    /// </summary>
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>
    {
        ["listCheckinGift"] = 30,
        ["listExtraCheckingGift"] = 3,
        ["listExtraCheckingGift0"] = 3,
        ["listExtraCheckingGift1"] = 3,
        ["listExtraCheckingGift2"] = 3,
        ["listGunEquiped"] = 3,
        ["listTxtPack"] = 3,
        ["listTxtSpell"] = 2,
        ["listImgArm"] = 3,
        ["listImgItem"] = 2,
        ["listTxtItem"] = 2
    };

    public static void Register()
    {
        // Each name is tied to a builder that creates the scene's objects in code when the scene
        // loads.
        SceneManager.RegisterScene("1.Loading", BuildLoading);
        SceneManager.RegisterScene("2.Home", BuildHome);
        SceneManager.RegisterScene("3.Map", BuildMap);
        SceneManager.RegisterScene("4.GamePlay", BuildGamePlay);
        // The story scene loads with no objects.
        SceneManager.RegisterScene("5.Story", () => { });
    }

    static void BuildLoading()
    {
        Make<UILoadingHandle>("UILoading");
        Make<SceneLoadingHandle>("SceneLoading");
        Make<GameManager>("GameManager");
        GameAnalys analys = Make<GameAnalys>("GameAnalys");
        // Added to the same object as GameAnalys rather than on an object of its own.
        Also<PushNotification>(analys);
        Make<SoundManager>("SoundManager");
        Make<StoreManager>("StoreManager");
        Make<SocialManager>("SocialManager");
        NetworkManager network = Make<NetworkManager>("NetworkManager", null, n =>
        {
            // url is private, so it is written through reflection. This runs in the setup
            // callback, before Fill runs.
            if (statsUrl != null) typeof(NetworkManager).GetField("url", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(n, statsUrl);
        });
        Also<APIController>(network);
    }

    static void BuildHome()
    {
        Make<ResourceHomeHandle>("ResourceHome");
        // Hidden returns its argument, so each popup is both built inactive and kept for wiring
        // below. look must exist before Checkin's callback captures it.
        LookCheckinPopupController look = Hidden(Make<LookCheckinPopupController>("LookCheckinPopup"));
        Hidden(Make<Checkin>("Checkin", null, c => c._lookCheckinPopupController = look));
        UIQuestController quest = Hidden(Make<UIQuestController>("UIQuest"));
        UIEquip equip = Hidden(Make<UIEquip>("UIEquip"));
        Hidden(Make<UIEquipPanel>("UIEquipPanel"));
        Make<UIHomeHandle>("UIHome", null, h =>
        {
            // _achievement is already set at this point, because Make filled the quest
            // controller's fields before returning.
            h.uiQuestAchievement = quest._achievement;
            h.uiEquip = equip;
        });

        BuildStore();

        Transform wheel = new GameObject("LuckyWheel").transform;
        // Twelve tiles under one LuckyWheel parent. Each tile's HighLight is a hidden marker,
        // assigned in the setup callback so that Fill leaves it in place.
        for (int i = 0; i < 12; i++) Make<ItemLuckyWheelController>("Tile" + i, wheel, t => t.HighLight = Hidden(Mark("HighLight", t.transform)));

        // Image is not a game type, so adding it only runs Prepare; no fields are filled.
        Also<Image>(Make<BannerAdsItemController>("BannerAds"));
        FullHorizontalAdsItemController horizontal = Make<FullHorizontalAdsItemController>("FullHorizontalAds");
        Also<Image>(horizontal);
        Also<Image>(Make<FullVerticalAdsItemController>("FullVerticalAds"));
        // The show controller gets the horizontal ad's GameObject, not the component.
        Make<ShowFullHorizontalAdsController>("ShowFullHorizontalAds", null, s => s.fullHorizontalAds = horizontal.gameObject);
    }

    /// <summary>The store with its cards and the gold trade, which the equipment popup opens in both scenes.</summary>
    static void BuildStore()
    {
        UIStoreHandle store = Make<UIStoreHandle>("UIStore");
        // Make has already filled the store's fields, so panelStore is an object in the scene here
        // and can parent the cards.
        Transform panel = store.panelStore.transform;
        Make<UIStoreItem>("StoreItem", panel, s => s.idProduct = "diamond.smallpack");
        Make<IAPItemController>("IAPHugePack", panel, s => s.idProduct = "com.solritra.stickman.diamond.hugepack");
        Make<IAPItemController>("IAPLeftPack", panel, s => s.idProduct = "diamond.left.starterpack");
        // Each card's product id is set in the callback, which runs before Fill; the id is not
        // replaced afterwards.
        IAPHOTItemController hot = Make<IAPHOTItemController>("IAPHotPack", panel, s => s.idProduct = "hotpack");
        // btnBuy was created by Fill, and this gives it its click handler.
        hot.btnBuy.onClick.AddListener(hot.OnClickButtonBuy);
        // The panel is hidden after its cards exist, so the cards stay inactive in the hierarchy
        // until the panel is shown.
        store.panelStore.SetActive(false);
        Make<UIBuyGoldController>("UIBuyGold", null, b =>
        {
            b.panelBuyGold = Hidden(Obj("panelBuyGold", b.transform));
            b.listTxtPack = new List<Text>();
            // The list is built here with counts["listTxtPack"] entries, Pack0 to Pack2. Because
            // it is not empty when Fill runs, Fill leaves it as it is.
            for (int i = 0; i < counts["listTxtPack"]; i++) b.listTxtPack.Add(Make<Text>("Pack" + i, b.panelBuyGold.transform));
        });
    }

    static void BuildMap()
    {
        Make<ResourceMapHandle>("ResourceMap");
        Make<UIMapHandle>("UIMap");
        Hidden(Make<UIEquipPanel>("UIEquipPanel"));
        BuildStore();
        // One unlock marker per MAP_TYPES value, named Map plus the value. The foreach variable is
        // fresh on each pass, so each callback sets its own type.
        foreach (MAP_TYPES type in Enum.GetValues(typeof(MAP_TYPES)))
            Make<ModelMapUnlock>("Map" + type, null, m => m.type = type);
    }

    static void BuildGamePlay()
    {
        Make<GamePlayResources>("GamePlayResources");
        // The explosion prefab is a template outside the scene that carries a SpriteRenderer.
        Make<EffectManager>("EffectManager", null, e => e.prefabExplosion = PrefabOf<SpriteRenderer>("Explosion").gameObject);
        Make<CameraHandle>("Camera");

        // The player's collider is 1 wide and 2 tall. Its animation parts are child objects.
        GameObject player = Obj("Player");
        player.tag = "Player";
        Also<BoxCollider2D>(player.transform, b => b.size = new Vector2(1, 2));
        // Leg skeletons get sorting order 9 and body skeletons 10, so bodies draw over legs. Item
        // effects use 8 and 11.
        Skeleton(player.transform, "PlayerBodyAnimation", "player_body", 10);
        Skeleton(player.transform, "PlayerLegAnimation", "player_leg", 9);
        Skeleton(player.transform, "PlayerIronBody", "iron_body", 10);
        Skeleton(player.transform, "PlayerIronLeg", "iron_leg", 9);
        // Weapons start hidden. Their casts hit only the monster layer.
        PlayerSword sword = Hidden(Make<PlayerSword>("PlayerSword", player.transform, s => s.layerCast = 1 << LayerMonster));
        PlayerFireGun fire = Hidden(Make<PlayerFireGun>("PlayerFireGun", player.transform, f => f.layerCast = 1 << LayerMonster));
        PlayerThunderGun thunder = Hidden(Make<PlayerThunderGun>("PlayerThunderGun", player.transform, t => t.layerCast = 1 << LayerMonster));
        Make<PlayerItemAnimation>("PlayerItemEffect", player.transform, i =>
        {
            i.skeletonAnimationStrong = Skeleton(i.transform, "PlayerStrongAnimation", "item_effect", 11);
            i.skeletonAnimationSpeed = Skeleton(i.transform, "PlayerSpeedAnimation", "item_effect", 8);
            // The renderers come from the MeshRenderer that Skeleton adds to each skeleton object.
            i.meshRendererStrong = i.skeletonAnimationStrong.GetComponent<MeshRenderer>();
            i.meshRendererSpeed = i.skeletonAnimationSpeed.GetComponent<MeshRenderer>();
        });
        SkeletonAnimation use = Skeleton(player.transform, "PlayerUseItem", "use_item", 11);
        Also<PlayerUseItemAnimation>(use, u =>
        {
            u.animationNameUseHP = "use_hp";
            u.animationNameUseSpeed = "use_speed";
            u.animationNameUseStrong = "use_strong";
            u.animationNameUseBullet = "use_bullet";
            u.animationNameNone = "none";
        });
        // The use-item object is hidden only after its animation component has been added and set
        // up.
        Hidden(use);
        PlayerAnimation body = Also<PlayerAnimation>(player.transform, a => a.layerCast = 1 << LayerMonster);
        PlayerIronAnimation iron = Also<PlayerIronAnimation>(player.transform);
        // PlayerController is added last so that every part it references already exists. The
        // references are set in the callback, so Fill does not replace them.
        Also<PlayerController>(player.transform, p =>
        {
            p.playerAnimation = body;
            p.playerIronAnimation = iron;
            p.playerSword = sword;
            p.playerFireGun = fire;
            p.playerThunderGun = thunder;
            p.prefabCartouche = PrefabOf<SpriteRenderer>("Cartouche").gameObject;
            p.layerCast = 1 << LayerMonster;
        });

        List<MonsterHandle> monsters = new List<MonsterHandle>
        {
            Monster("Zombie1", 2f, MONSTER_STATE.APPEAR_RIGHT),
            Monster("Zombie2", 4f, MONSTER_STATE.APPEAR_RIGHT),
            Monster("Zombie3", -3f, MONSTER_STATE.APPEAR_LEFT),
            Monster("Zombie4", 8f, MONSTER_STATE.APPEAR_RIGHT)
        };
        Make<ListMonsterHandle>("Monsters", null, l => l.listMonster = monsters);
        // The boss has 2000 hp, stands at x = -5 and, like the zombies, sits on the monster layer
        // with a collider.
        BossHandle boss = Make<BossHandle>("Boss", null, b => b.modelMonster = new BossModel { name = "Butcher", hp = new ProtectedFloat(2000) });
        boss.transform.position = new Vector3(-5f, 0f, 0f);
        Enemy(boss);

        HookController hook = Make<HookController>("Hook");
        // The hook stands at x = 0.5 with a collider and a bone follower on the same object.
        hook.transform.position = new Vector3(0.5f, 0f, 0f);
        Also<BoxCollider2D>(hook.transform);
        Also<BoneFollower>(hook.transform);

        GamePlayUIHandle hud = Make<GamePlayUIHandle>("HUD", null, h =>
        {
            // The result panel and rank label are set here; Fill supplies the HUD's other fields,
            // including listGunEquiped.
            h.panelResult = Obj("panelResult", h.transform);
            h.txtRank = Make<Text>("txtRank", h.panelResult.transform);
        });
        for (int i = 0; i < hud.listGunEquiped.Count; i++)
        {
            // The loop variable is copied because every closure would otherwise share i and see
            // its final value. Slot 0's button calls OnClickGunEquiped(0).
            int slot = i;
            Also<Button>(hud.listGunEquiped[i].transform).onClick.AddListener(() => hud.OnClickGunEquiped(slot));
        }
    }

    static MonsterHandle Monster(string name, float x, MONSTER_STATE appear)
    {
        MonsterHandle monster = Make<MonsterHandle>(name, null, m =>
        {
            // Every zombie starts with 1000 hp, type ZOMBIE, and its object name as the model
            // name.
            m.modelMonster = new ModelMonster { name = name, hp = new ProtectedFloat(1000), type = MONSTER_TYPE.ZOMBIE };
            m.monsterState = appear;
        });
        monster.transform.position = new Vector3(x, 0f, 0f);
        Enemy(monster);
        return monster;
    }

    static void Enemy(Component enemy)
    {
        // Moving the object to the monster layer is what lets the layerCast masks set above reach
        // it.
        enemy.gameObject.layer = LayerMonster;
        Also<BoxCollider2D>(enemy.transform, b => b.size = new Vector2(1, 2));
    }

    static SkeletonAnimation Skeleton(Transform parent, string name, string data, int sortingOrder)
    {
        // Skeleton data is read from the resource Spine/ plus the given name. The MeshRenderer
        // added next carries the sorting order.
        SkeletonAnimation skeleton = Make<SkeletonAnimation>(name, parent, s => s.skeletonDataAsset = Data(data));
        Also<MeshRenderer>(skeleton.transform, m => m.sortingOrder = sortingOrder);
        return skeleton;
    }

    static SkeletonDataAsset Data(string name)
    {
        return new SkeletonDataAsset { skeletonJSON = Resources.Load<TextAsset>("Spine/" + name) };
    }

    #region filling
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local position at the origin instead of preserving a
        // world position.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, Action<T> set = null) where T : Component
    {
        return Also(Obj(name, parent).transform, set);
    }

    /// <summary>
    /// The order is: the component is added, then the caller's callback runs, then Fill runs. Fill
    /// assigns only fields that are still null, empty or zero, so anything the callback set
    /// survives.
    /// </summary>
    static T Also<T>(Component on, Action<T> set = null) where T : Component
    {
        T c = on.gameObject.AddComponent<T>();
        set?.Invoke(c);
        // A new list means the component has no enclosing components to point back at.
        Fill(c, new List<Component>());
        return c;
    }

    /// <summary>A plain object, button or marker: an image whose placeholder sprite is named after it.</summary>
    static GameObject Mark(string name, Transform parent)
    {
        return Make<Image>(name, parent, i => i.sprite = Sprite.Placeholder(name)).gameObject;
    }

    static T Hidden<T>(T obj) where T : UnityEngine.Object
    {
        (obj as GameObject ?? (obj as Component).gameObject).SetActive(false);
        return obj;
    }

    static T PrefabOf<T>(string name) where T : Component
    {
        // The component goes onto a template outside the scene and is filled like any other.
        GameObject template = Engine.Prefab(name);
        T c = template.AddComponent<T>();
        Fill(c, new List<Component>());
        return c;
    }

    static void Fill(Component c, List<Component> enclosing)
    {
        // Prepare runs for every component, including engine ones; field filling happens only for
        // game types.
        Prepare(c);
        if (c.GetType().Assembly != game) return;
        enclosing.Add(c);
        // Walks from the component's type up through its game-defined base classes. DeclaredOnly
        // visits each field once, on the class that declares it.
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Readonly fields are skipped, as are private fields without SerializeField; only
                // the remaining fields are filled.
                if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                object value = f.GetValue(c);
                Type type = f.FieldType;
                if (type == typeof(LayerMask))
                {
                    // An unset mask, value 0, becomes ~0, which covers every layer.
                    if (((LayerMask)value).value == 0) f.SetValue(c, (LayerMask)(~0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // A null list is replaced by an empty one, so the component never sees a null
                    // list.
                    IList list = (IList)value ?? (IList)Activator.CreateInstance(type);
                    f.SetValue(c, list);
                    Type item = type.GetGenericArguments()[0];
                    if (list.Count == 0 && counts.TryGetValue(f.Name, out int count) && IsSceneObject(item))
                        for (int i = 0; i < count; i++) list.Add(Create(c.transform, f.Name + i, item, enclosing));
                }
                else if (value == null || (value is UnityEngine.Object o && o == null))
                {
                    if (type == typeof(Sprite)) f.SetValue(c, Sprite.Placeholder(f.Name));
                    else if (type == typeof(GameObject) && f.Name.StartsWith("prefab", StringComparison.OrdinalIgnoreCase)) f.SetValue(c, PrefabFor(c));
                    else if (IsSceneObject(type)) f.SetValue(c, Create(c.transform, f.Name, type, enclosing));
                }
            }
        }
        // The component is removed from the list once its own fields are done, so later siblings
        // do not point at it.
        enclosing.Remove(c);
        Finish(c);
    }

    static bool IsSceneObject(Type type)
    {
        return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
    }

    static object Create(Transform parent, string name, Type type, List<Component> enclosing)
    {
        // A GameObject field gets a marker, that is, an Image with a placeholder sprite named
        // after the field.
        if (type == typeof(GameObject)) return Mark(name, parent);
        // Searches the innermost enclosing component first. A field whose type matches a component
        // still being filled receives that component, so a back-reference does not create objects
        // without end.
        for (int i = enclosing.Count - 1; i >= 0; i--)
            if (type.IsInstanceOfType(enclosing[i])) return enclosing[i];
        // Buttons and event triggers are put on markers so that they carry an image; other
        // components go on plain objects.
        GameObject go = type == typeof(EventTrigger) || type == typeof(Button) ? Mark(name, parent) : Obj(name, parent);
        Component c = go.AddComponent(type);
        Fill(c, enclosing);
        return c;
    }

    /// <summary>Set-up the editor would have made for a component of this type, before its fields are filled.</summary>
    static void Prepare(Component c)
    {
        switch (c)
        {
            case CheckinGift gift:
                // Both gift states start hidden. Prepare runs before Fill, so these fields are
                // already set and Fill leaves them alone.
                gift.objDone = Hidden(Mark("objDone", gift.transform));
                gift.objUnDone = Hidden(Mark("objUnDone", gift.transform));
                break;
            case PlayerUIAnimation preview:
                preview.skeletonBody = Make<SkeletonGraphic>("SkeletonBody", preview.transform, s => s.skeletonDataAsset = Data("player_ui"));
                preview.skeletonItem = Make<SkeletonGraphic>("Effect", preview.skeletonBody.transform, s => s.skeletonDataAsset = Data("effect_ui"));
                break;
            // Labels whose parent box the scripts show and hide.
            case GamePlayUIGunEquiped slot:
                slot.txtGunAmmob = Make<Text>("txtGunAmmob", Obj("Ammo", slot.transform).transform);
                break;
            case UnitItemController item:
                item.Number = Make<Text>("Number", Obj("NumberBox", item.transform).transform);
                // This field points at the item's own GameObject, not a child.
                item.RecieveMessage = item.gameObject;
                break;
            case WeaponPanel weapons:
                weapons.txtEquipItemSlot1 = Make<Text>("txtEquipItemSlot1", Obj("ItemSlot1Box", weapons.transform).transform);
                weapons.txtEquipItemSlot2 = Make<Text>("txtEquipItemSlot2", Obj("ItemSlot2Box", weapons.transform).transform);
                break;
            case IAPItemController card:
                card.ItemTag = Obj("ItemTag", card.transform);
                // The tag label sits inside the ItemTag object.
                card.txtItemTag = Make<Text>("txtItemTag", card.ItemTag.transform);
                break;
            case ModelMapUnlock marker:
                marker.textValue = Make<TextMesh>("Text", marker.transform);
                // The TextMesh and its MeshRenderer share one object.
                marker.textRenderer = Also<MeshRenderer>(marker.textValue);
                break;
        }
    }

    /// <summary>Set-up after the fields are filled: popups start hidden, tab buttons are wired.</summary>
    static void Finish(Component c)
    {
        switch (c)
        {
            case Checkin calendar:
                for (int i = 0; i < calendar.listCheckinGift.Count; i++)
                    calendar.listCheckinGift[i].transform.localPosition = new Vector3(i % 10 * 100, -(i / 10) * 100, 0);
                break;
            case UIEquip equip:
                // These two panels start hidden. Each of the three tab buttons gets a Button wired
                // to its tab handler.
                Hidden(equip.stickmanPanel);
                Hidden(equip.skillPanel);
                Also<Button>(equip.btnWeaponDeactive.transform).onClick.AddListener(equip.OnClickWeaponButton);
                Also<Button>(equip.btnStickmanDeactive.transform).onClick.AddListener(equip.OnClickStickmanButton);
                Also<Button>(equip.btnSkillDeactive.transform).onClick.AddListener(equip.OnClickSkillButton);
                break;
            case WeaponPanel panel:
                // WeaponPanel is handled in both places: Prepare adds its slot labels before its
                // fields are filled, and this step hides its popups after.
                Hidden(panel.uiPopupUpgrade);
                Hidden(panel.shopItemHandle);
                break;
        }
    }

    static GameObject PrefabFor(Component owner)
    {
        // Every call builds a new template. Achievement controllers get an achievement row; every
        // other owner gets a unit item.
        if (owner is UIQuestAchievementController) return PrefabOf<AchievementItem>("AchievementItem").gameObject;
        return PrefabOf<UnitItemController>("UnitItem").gameObject;
    }
    #endregion
}
