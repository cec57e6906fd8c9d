/*
 * Shows one achievement row with its name, description, progress and gold reward, and pays the
 * reward once when claimed. OnSetData stores the model and reads the claimed flag saved in
 * PlayerPrefs under the achievement id. It then draws the progress bar and the claim button state,
 * while Start wires the claim button. A claim adds the gold, saves the flag and asks the home UI
 * to update.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    public ModelAchievement model;
    [Header("Info")]
    public Image imgIcon;
    public Text txtName;
    public Text txtDescription;
    public Text txtProgressValue;
    public Image imgProgress;

    [Header("Buttons")]
    public EventTrigger btnClaim;
    public Image imgButtonClaim;
    public Image imgTextClaim;
    public Text txtGoldClaim;
    public Image imgIconNoti;
    public Image imgIconTick;
    /// <summary>
    /// True once the reward for this id has been paid. OnSetData loads it from PlayerPrefs, and
    /// onClickButtonClaim sets it.
    /// </summary>
    private bool isClaimReward;

    void Start()
    {
        GameSupport.GameSupportUI.OnInitButton(btnClaim, onClickButtonClaim, "click_button");
    }

    public void OnSetData(ModelAchievement _model)
    {
        this.model = _model;
        // Formatted with group separators, e.g. 12500 shows as "12,500" under a comma-grouping
        // culture.
        this.txtGoldClaim.text = this.model.gold.get().ToString("#,##0");
        this.txtDescription.text = this.model.description;
        this.txtName.text = this.model.name;
        // Once unlocked, the text always reads total/total, whatever currentSteps holds.
        if (!this.model.isUnlocked)
        {
            this.txtProgressValue.text = this.model.currentSteps.get() + "/" + this.model.totalSteps;
        }
        else
        {
            this.txtProgressValue.text = this.model.totalSteps + "/" + this.model.totalSteps;
        }
        if (this.model.id != string.Empty)
        {
            this.imgIcon.sprite = ResourceHomeHandle.Instance.OnGetIconAchievement(this.model.id);
        }
        // A stored 0 means not yet claimed, and such rows move to the top of their parent. Each
        // later one also goes to index 0, so unclaimed rows end up in reverse order of their
        // OnSetData calls.
        if (GameSupport.GameSupportUI.OnGetIntPlayerPrefs(this.model.id) == 0)
        {
            isClaimReward = false;
            this.transform.SetSiblingIndex(0);
        }
        else
        {
            isClaimReward = true;
        }
        this.onUpdateProgress();
        this.onUpdateButton();


    }

    /// <summary>
    /// Unlocked rows keep the trigger enabled, showing a tick once claimed or the green claim
    /// button with a notice icon. Locked rows disable the trigger, and the gray button is drawn
    /// only while currentSteps is below totalSteps, so a locked row at or past the total keeps its
    /// previous visuals.
    /// </summary>
    void onUpdateButton()
    {
        if (this.model.isUnlocked)
        {
            if (isClaimReward)
            {
                this.imgButtonClaim.gameObject.SetActive(false);
                this.imgIconTick.gameObject.SetActive(true);
                this.imgIconNoti.gameObject.SetActive(false);
            }
            else
            {
                this.imgButtonClaim.gameObject.SetActive(true);
                this.imgIconTick.gameObject.SetActive(false);
                this.imgIconNoti.gameObject.SetActive(true);
                if (ResourceMapHandle.Instance != null)
                {
                    this.imgButtonClaim.sprite = ResourceMapHandle.Instance.spriteButtonGreen;
                    this.imgTextClaim.sprite = ResourceMapHandle.Instance.spriteClaimEnable;
                }
                else
                {
                    if (null != ResourceHomeHandle.Instance)
                    {
                        this.imgButtonClaim.sprite = ResourceHomeHandle.Instance.spriteButtonGreen;
                        this.imgTextClaim.sprite = ResourceHomeHandle.Instance.spriteClaimEnable;
                    }
                }
            }
            this.btnClaim.enabled = true;
        }
        else
        {
            if (this.model.currentSteps.get() < this.model.totalSteps)
            {
                this.imgButtonClaim.gameObject.SetActive(true);
                this.imgIconTick.gameObject.SetActive(false);
                this.imgIconNoti.gameObject.SetActive(false);
                if (ResourceMapHandle.Instance != null)
                {
                    this.imgButtonClaim.sprite = ResourceMapHandle.Instance.spriteButtonGray;
                    this.imgTextClaim.sprite = ResourceMapHandle.Instance.spriteClaimDisable;
                }
                else
                {
                    if (null != ResourceHomeHandle.Instance)
                    {
                        this.imgButtonClaim.sprite = ResourceHomeHandle.Instance.spriteButtonGray;
                        this.imgTextClaim.sprite = ResourceHomeHandle.Instance.spriteClaimDisable;
                    }
                }
            }
            this.btnClaim.enabled = false;
        }
    }

    /// <summary>
    /// Fill is clamped to 0..1: unlocked is full, zero or negative steps empty, steps at or above
    /// the total full; otherwise 3 of 10 gives 0.3. These checks also keep a totalSteps of 0 from
    /// reaching the division.
    /// </summary>
    void onUpdateProgress()
    {
        if (this.model.isUnlocked)
        {
            this.imgProgress.fillAmount = 1;
        }
        else
        {
            if (this.model.currentSteps.get() <= 0)
            {
                this.imgProgress.fillAmount = 0;
            }
            else
            {
                if (this.model.currentSteps.get() >= this.model.totalSteps)
                {
                    this.imgProgress.fillAmount = 1;
                }
                else
                {
                    this.imgProgress.fillAmount = (float)this.model.currentSteps.get() / this.model.totalSteps;
                }
            }
        }
    }

    /// <summary>
    /// isClaimReward stops a second payout from this row while the trigger stays enabled. The flag
    /// saved under the id keeps the row claimed when it is set up again.
    /// </summary>
    void onClickButtonClaim()
    {
        Debug.Log("onClickButtonClaim Achievement: " + this.model.name);
        if (!isClaimReward)
        {
            GameManager.Instance.OnSaveGameGold(this.model.gold.get());
            GameSupport.GameSupportUI.OnSetIntPlayerPrefs(this.model.id, 1);
            UIHomeHandle.Instance.OnUpdateAchievement();
            isClaimReward = true;
        }
    }
}
