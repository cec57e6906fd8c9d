/*
 * Drives a three-tab equipment screen. Each tab click turns on that tab's active button image,
 * moves the tab to x = 60 while the other two go back to x = 30, and sets FocusPanel, whose setter
 * shows the matching panel and hides the rest. Each time the object is enabled, setupUI re-applies
 * the stored tab and refreshes the gold and diamond labels from GameManager. The back button hands
 * control to UIHomeHandle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// NONE and MAX match no case in the switches below, so setting either one changes the stored value
/// but leaves the panels and tab buttons untouched.
/// </summary>
public enum FocusPanel
{
	NONE = -1,
	WEAPON,
	STICKMAN,
	SKILL,
	MAX,
	DAILY,
	ACHIEVEMENT,
	OTHER
}

public class UIEquip : MonoBehaviour {
    public Text lbGold;
    public Text lbDiamond;

	[Header("Panel")]
	public WeaponPanel weaponPanel;
	public StickmanPanel stickmanPanel;
	public SkillPanel skillPanel;

	[Header("Button")]
	public GameObject btnWeaponActive;
	public GameObject btnWeaponDeactive;

	public GameObject btnStickmanActive;
	public GameObject btnStickmanDeactive;

	public GameObject btnSkillActive;
	public GameObject btnSkillDeactive;

	[Header("Button RectTransform")]
	public RectTransform weaponRectTransform;
	public RectTransform stickmanRectTransform;
	public RectTransform skillRectTransform;

	/// <summary>
	/// Starts at the enum default of 0, which is WEAPON, so the first enable selects the weapon
	/// tab.
	/// </summary>
	private FocusPanel focusPanel;
	/// <summary>
	/// Local x positions for the tabs: the focused tab sits at 60 and the others at 30, so the
	/// focused one stands 30 units further out. Only x is replaced; y and z are copied from the
	/// current position.
	/// </summary>
	private float deactivePosionX = 30;
	private float activePosionX = 60;

	public FocusPanel FocusPanel{
		get{
			return this.focusPanel;
		}
		set{
			// Assigning the current value does nothing here. So the first WEAPON assignment, made
			// while the field still holds its default WEAPON, leaves panel activity as it was set
			// in the scene.
			if (this.focusPanel != value) {
				this.focusPanel = value;
				switch (this.focusPanel) {
				case FocusPanel.WEAPON:
					this.weaponPanel.gameObject.SetActive (true);
					this.stickmanPanel.gameObject.SetActive (false);
					this.skillPanel.gameObject.SetActive (false);
					break;
				case FocusPanel.STICKMAN:
					this.weaponPanel.gameObject.SetActive (false);
					this.stickmanPanel.gameObject.SetActive (true);
					this.skillPanel.gameObject.SetActive (false);
					break;
				case FocusPanel.SKILL:
					this.weaponPanel.gameObject.SetActive (false);
					this.stickmanPanel.gameObject.SetActive (false);
					this.skillPanel.gameObject.SetActive (true);
					break;
				}
			}
		}
	}

	void Start () {
	}

	/// <summary>
	/// Runs every time the screen is enabled, so reopening it restores the last focused tab and
	/// shows the current balances.
	/// </summary>
	void OnEnable(){
        this.setupUI();
	}

	void setupUI(){
		// A stored NONE or MAX selects no tab, but the labels below are still refreshed.
		switch (this.focusPanel) {
		case FocusPanel.WEAPON:
			OnClickWeaponButton();
			break;
		case FocusPanel.STICKMAN:
			OnClickStickmanButton();
			break;
		case FocusPanel.SKILL:
			OnClickSkillButton();
			break;
		}

        this.updateGold();
        this.updateDiamond();
	}

	public void OnClickWeaponButton(){
		this.btnWeaponActive.SetActive (true);
		this.btnWeaponDeactive.SetActive (false);
		this.weaponRectTransform.localPosition = new Vector3 (this.activePosionX, this.weaponRectTransform.localPosition.y, this.weaponRectTransform.localPosition.z);
		this.FocusPanel = FocusPanel.WEAPON;

		this.btnSkillActive.SetActive (false);
		this.btnSkillDeactive.SetActive (true);
		this.skillRectTransform.localPosition = new Vector3 (this.deactivePosionX, this.skillRectTransform.localPosition.y, this.skillRectTransform.localPosition.z);

		this.btnStickmanActive.SetActive (false);
		this.btnStickmanDeactive.SetActive (true);
		this.stickmanRectTransform.localPosition = new Vector3 (deactivePosionX, this.stickmanRectTransform.localPosition.y, this.stickmanRectTransform.localPosition.z);
	}
	public void OnClickStickmanButton(){
		this.btnStickmanActive.SetActive (true);
		this.btnStickmanDeactive.SetActive (false);
		this.stickmanRectTransform.localPosition = new Vector3 (this.activePosionX, this.stickmanRectTransform.localPosition.y, this.stickmanRectTransform.localPosition.z);
		this.FocusPanel = FocusPanel.STICKMAN;

		this.btnSkillActive.SetActive (false);
		this.btnSkillDeactive.SetActive (true);
		this.skillRectTransform.localPosition = new Vector3 (this.deactivePosionX, this.skillRectTransform.localPosition.y, this.skillRectTransform.localPosition.z);

		this.btnWeaponActive.SetActive (false);
		this.btnWeaponDeactive.SetActive (true);
		this.weaponRectTransform.localPosition = new Vector3 (this.deactivePosionX, this.weaponRectTransform.localPosition.y, this.weaponRectTransform.localPosition.z);
	}
	public void OnClickSkillButton(){
		this.btnSkillActive.SetActive (true);
		this.btnSkillDeactive.SetActive (false);
		this.skillRectTransform.localPosition = new Vector3 (this.activePosionX, this.skillRectTransform.localPosition.y, this.skillRectTransform.localPosition.z);
		this.FocusPanel = FocusPanel.SKILL;

		this.btnStickmanActive.SetActive (false);
		this.btnStickmanDeactive.SetActive (true);
		this.stickmanRectTransform.localPosition = new Vector3 (this.deactivePosionX, this.stickmanRectTransform.localPosition.y, this.stickmanRectTransform.localPosition.z);

		this.btnWeaponActive.SetActive (false);
		this.btnWeaponDeactive.SetActive (true);
		this.weaponRectTransform.localPosition = new Vector3 (this.deactivePosionX, this.weaponRectTransform.localPosition.y, this.weaponRectTransform.localPosition.z);
    }

    public void OnClickBackButton()
    {
        // Leaving the screen is left to UIHomeHandle; this method does not deactivate the screen
        // itself.
        UIHomeHandle.Instance.BackFromEquipPanel();
    }

    void updateGold()
    {
        // Uses group separators and no decimals, so 1234567 shows as 1,234,567 with a comma
        // separator and 0 shows as 0. The label changes only when this runs, which is only from
        // setupUI.
        this.lbGold.text = GameManager.Instance.gold.ToString("#,##0");
    }
    void updateDiamond()
    {
        this.lbDiamond.text = GameManager.Instance.diamond.ToString("#,##0");
    }
}
