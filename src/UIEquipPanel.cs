/*
 * Runs the equipment popup, which can be opened from either the map or the home screen. OnShow
 * subscribes this object with GameManager for gold and diamond text updates, fills both labels,
 * records the popup on whichever of UIMapHandle and UIHomeHandle exists, activates itself and
 * selects the requested tab. Tab clicks move the chosen tab forward, swap its button images and
 * set FocusPanel, which shows one sub-panel and calls that panel's OnShow. OnHide undoes OnShow in
 * reverse order and refreshes the level screen's weapon, item and spell displays.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using GameSupport;
using EnumStorage;

public class UIEquipPanel : MonoBehaviour {
	[Header ("Menu")]
	public GameObject tapWeapon;
	/// <summary>
	/// Only the deactive EventTriggers get click handlers in Start. The active variants are plain
	/// objects shown in their place, so clicking the already focused tab reaches no handler from
	/// here.
	/// </summary>
	public EventTrigger btnWeaponDeactive;
	public GameObject btnWeaponActive;

	public GameObject tapStickman;
	public GameObject btnStickmanActive;
	public EventTrigger btnStickmanDeactive;

	public GameObject tapSkill;
	public EventTrigger btnSkillDeactive;
	public GameObject btnSkillActive;


	[Header("Panel")]
	public WeaponPanel weaponPanel;
	public StickmanPanel stickmanPanel;
	public SkillPanel skillPanel;

	private FocusPanel focusPanel;
	public FocusPanel FocusPanel{
		get{
			return this.focusPanel;
		}
		set{
				// There is no change check, unlike the setter in UIEquip, so reselecting the same
				// tab toggles the panels again and calls the sub-panel's OnShow again.
				this.focusPanel = value;
				switch (this.focusPanel) {
				case FocusPanel.WEAPON:
					this.weaponPanel.gameObject.SetActive (true);
					this.stickmanPanel.gameObject.SetActive (false);
					this.skillPanel.gameObject.SetActive (false);
					this.weaponPanel.OnShow ();
					break;
				case FocusPanel.STICKMAN:
					this.weaponPanel.gameObject.SetActive (false);
					this.stickmanPanel.gameObject.SetActive (true);
					this.skillPanel.gameObject.SetActive (false);
					// The stickman panel receives the weapon panel's current arm, or SWORD when
					// that panel reports none.
					this.stickmanPanel.OnShow (this.playerArm);
					break;
				case FocusPanel.SKILL:
					this.weaponPanel.gameObject.SetActive (false);
					this.stickmanPanel.gameObject.SetActive (false);
					this.skillPanel.gameObject.SetActive (true);
					this.skillPanel.OnShow ();
					break;
				}
		}
	}
	/// <summary>
	/// Falls back to SWORD whenever the weapon panel reports NONE, so callers never get NONE from
	/// this property.
	/// </summary>
	public PLAYER_ARMS playerArm{
		get{
			if (this.weaponPanel.playerArm != PLAYER_ARMS.NONE) {
				return this.weaponPanel.playerArm;
			} else {
				return PLAYER_ARMS.SWORD;
			}
		}
	}
	public Text lbGold;
	public Text lbDiamond;

	/// <summary>
	/// Local x of an unfocused tab (30) and of the focused tab (60); each move replaces only x and
	/// keeps y and z.
	/// </summary>
	private float deactivePosionX = 30;
	private float activePosionX = 60;

	// Use this for initialization
	void Start () {
		// Start runs once, so these handlers are bound a single time even though OnShow may run
		// many times.
		GameSupportUI.OnInitButton (this.btnWeaponDeactive, this.OnClickWeaponButton, "click_button");
		GameSupportUI.OnInitButton (this.btnStickmanDeactive, this.OnClickStickmanButton, "click_button");
		GameSupportUI.OnInitButton (this.btnSkillDeactive, this.OnClickSkillButton, "click_button");
	}

	/// <summary>
	/// Drops both subscriptions, but unlike OnHide it neither hides the object nor pops the UI
	/// stacks.
	/// </summary>
	public void OnUnsupcribeText(){
		GameManager.Instance.OnUnSubcribeGoldText (this.gameObject);
		GameManager.Instance.OnUnSubcribeDiamondText (this.gameObject);
	}
	void OnClickWeaponButton(){
		this.btnWeaponActive.SetActive (true);
		this.btnWeaponDeactive.gameObject.SetActive (false);
		tapWeapon.transform.localPosition = new Vector3 (this.activePosionX, this.tapWeapon.transform.localPosition.y, this.tapWeapon.transform.localPosition.z);
		this.FocusPanel = FocusPanel.WEAPON;

		this.btnSkillActive.SetActive (false);
		this.btnSkillDeactive.gameObject.SetActive (true);
		this.tapSkill.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapSkill.transform.localPosition.y, this.tapSkill.transform.localPosition.z);

		this.btnStickmanActive.SetActive (false);
		this.btnStickmanDeactive.gameObject.SetActive (true);
		this.tapStickman.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapStickman.transform.localPosition.y, this.tapStickman.transform.localPosition.z);
	}
	void OnClickStickmanButton(){
		this.btnStickmanActive.SetActive (true);
		this.btnStickmanDeactive.gameObject.SetActive (false);
		this.tapStickman.transform.localPosition = new Vector3 (this.activePosionX, this.tapStickman.transform.localPosition.y, this.tapStickman.transform.localPosition.z);
		this.FocusPanel = FocusPanel.STICKMAN;

		this.btnSkillActive.SetActive (false);
		this.btnSkillDeactive.gameObject.SetActive (true);
		this.tapSkill.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapSkill.transform.localPosition.y, this.tapSkill.transform.localPosition.z);


		this.btnWeaponActive.SetActive (false);
		this.btnWeaponDeactive.gameObject.SetActive (true);
		this.tapWeapon.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapWeapon.transform.localPosition.y, this.tapWeapon.transform.localPosition.z);
	}
	void OnClickSkillButton(){
		this.btnSkillActive.SetActive (true);
		this.btnSkillDeactive.gameObject.SetActive (false);
		this.tapSkill.transform.localPosition = new Vector3 (this.activePosionX, this.tapSkill.transform.localPosition.y, this.tapSkill.transform.localPosition.z);
		this.FocusPanel = FocusPanel.SKILL;

		this.btnStickmanActive.SetActive (false);
		this.btnStickmanDeactive.gameObject.SetActive (true);
		this.tapStickman.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapStickman.transform.localPosition.y, this.tapStickman.transform.localPosition.z);

		this.btnWeaponActive.SetActive (false);
		this.btnWeaponDeactive.gameObject.SetActive (true);
		this.tapWeapon.transform.localPosition = new Vector3 (this.deactivePosionX, this.tapWeapon.transform.localPosition.y, this.tapWeapon.transform.localPosition.z);
	}
	public void OnShow(FocusPanel fp){
        GameManager.Instance.OnSubcribeGoldText(this.gameObject);
        GameManager.Instance.OnSubcribeDiamondText(this.gameObject);
        this.OnUpdateGold();
        this.OnUpdateDiamond();

        // The two handlers are checked separately, so when both exist each gets one entry pushed.
        // OnHide pops one entry from each, so every OnShow needs exactly one matching OnHide to
        // keep the stacks aligned.
        if (UIMapHandle.Instance != null)
        {
            UIMapHandle.Instance.mapPanel = MAP_PANEL_UI.POPUP_EQUIP;
            UIMapHandle.Instance.currentUI.Push(MAP_PANEL_UI.Equip);
        }
        if (UIHomeHandle.Instance != null)
        {
            UIHomeHandle.Instance.currentUI.Push(HOME_PANEL_UI.Equip);
        }

        // The popup is activated before the tab is chosen, so the sub-panel's OnShow runs while
        // this object is already active. Passing NONE or MAX selects no tab and keeps the previous
        // focus.
        this.gameObject.SetActive (true);
		switch (fp) {
		case FocusPanel.WEAPON:
			this.OnClickWeaponButton ();
			break;
		case FocusPanel.STICKMAN:
			this.OnClickStickmanButton ();
			break;
		case FocusPanel.SKILL:
			this.OnClickSkillButton ();
			break;
		}
	}
	public void OnHide(){
        this.gameObject.SetActive (false);
        if (UIMapHandle.Instance != null)
        {
            UIMapHandle.Instance.mapPanel = MAP_PANEL_UI.LEVEL;
            UIMapHandle.Instance.currentUI.Pop();
            // These refreshes let the level screen show any weapon, item or spell that changed
            // while the popup was open.
            UIMapHandle.Instance.uiLevelHandle.SetEquipWeapon();
            UIMapHandle.Instance.uiLevelHandle.OnRefreshItemUse();
            UIMapHandle.Instance.uiLevelHandle.OnRefreshSpellUse();
		}
        if (UIHomeHandle.Instance != null)
        {
            UIHomeHandle.Instance.currentUI.Pop();
        }
        // Unsubscribing comes last, the mirror of OnShow, which subscribes first.
        GameManager.Instance.OnUnSubcribeGoldText(this.gameObject);
        GameManager.Instance.OnUnSubcribeDiamondText(this.gameObject);
    }
    
    public void OnUpdateGold()
    {
        // Uses group separators and no decimals, so 1234567 shows as 1,234,567 with a comma
        // separator.
        this.lbGold.text = GameManager.Instance.gold.ToString("#,##0");
    }
    public void OnUpdateDiamond()
    {
        this.lbDiamond.text = GameManager.Instance.diamond.ToString("#,##0");
    }

    /// <summary>
    /// Parameterless wrappers that only re-run the label refreshes.
    /// </summary>
    public void OnUpdateGoldText()
    {
        this.OnUpdateGold();
    }
    public void OnUpdateDiamondText()
    {
        this.OnUpdateDiamond();
    }
    public void OnShowIAP()
    {
        // Opens the store through its singleton. This method does not hide the equipment popup,
        // and neither does OnShowChangeGold below.
        UIStoreHandle.Instance.OnShow();
    }
    public void OnShowChangeGold()
    {
        UIBuyGoldController.Instance.OnShow();
    }
}
