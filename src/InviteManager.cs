/*
 * Drives an invite screen: it fetches the device's invite count and reward tiers from the server,
 * builds one row per tier under a draggable panel, and submits an entered invite code. Start calls
 * LoadInviteReward, whose success callback stores loadRewardList and calls InitRewardWindow, which
 * clones rows and fills them through SetRewardIndex. Update keeps the invite button and window
 * layout in step with contact and save state, and closes the input window a set time after a
 * successful submission. The access flag lets one submission run at a time, and inputOkFlag with
 * closeCount carry a success from the response callback into Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

public class InviteManager : MonoBehaviour {

    #region Field

    /// <summary>
    /// Last parsed reward response. It stays null until a load succeeds, and every reward method
    /// returns early while it or its reward_list is missing.
    /// </summary>
    private LoadRewardList loadRewardList;

    public UIInput input;
    public MessageWindow messageWindow;
    public UILabel titleText;
    public UILabel defaultText;
    public UILabel errorLabel;

    [SerializeField]
    private GameObject inviteButton;

    [SerializeField]
    private UISprite backGround;
    /// <summary>
    /// Background height while the invite button is shown. BackgroundHeight is used when the button
    /// is hidden, which makes the window 80 units shorter.
    /// </summary>
    private const int BackgroundHeightOriginal = 620;
    private const int BackgroundHeight = 540;

    [SerializeField]
    private GameObject offsetPosY;
    /// <summary>
    /// Y position for offsetPosY: 0 while the invite button is shown, and -40 when it is hidden,
    /// which moves that object down by 40.
    /// </summary>
    private const int MessageWindowPosYOriginal = 0;
    private const int MessageWindowPosY = -40;

    /// <summary>
    /// Seconds counted since a successful submission. Update closes messageWindow once this reaches
    /// CloseTime.
    /// </summary>
    private float closeCount;
    private const float CloseTime = 2.0f;

    /// <summary>
    /// Set only by a successful submission and cleared by OpenInviteCodeWindow. While it is true,
    /// Update advances closeCount.
    /// </summary>
    private bool inputOkFlag;

    /// <summary>
    /// True while a code submission is waiting for its response. Both response callbacks clear it.
    /// </summary>
    private bool access;

    [SerializeField]
    private UILabel inviteNumLabel;

    [SerializeField]
    private InviteRewardIndex rewardIndexBase;
    [SerializeField]
    private List<InviteRewardIndex> rewardList = new List<InviteRewardIndex>();

    [SerializeField]
    private GameObject draggablePanel;

    [SerializeField]
    private UISprite inviteMeter;

    [SerializeField]
    private UILabel inviteDescriptionLabel;

    [SerializeField]
    private MessageWindow inviteRewardWindow;

    /// <summary>
    /// Serialized starting value for the meter's upper bound. InitRewardWindow raises it to the
    /// largest invite_needed_num it sees and never lowers it.
    /// </summary>
    [SerializeField]
    private int maxInviteNum;

    /// <summary>
    /// Vertical step between cloned reward rows. For example, the row at index 2 sits 160 units
    /// below the template.
    /// </summary>
    private const float IndexOffsetY = -80.0f;

    #endregion

    #region MonoBehaviour

    void Start() {

        LoadInviteReward();// 招待した人数表示

    }

    void Update() {

        if (inviteButton != null) {

            // The button is shown only when contact is enabled, a mail address is set and no code
            // has been accepted yet. Once inviteCodeFlag is saved, the button stays hidden.
            inviteButton.SetActive(ContactManager.ContactFlag && !string.IsNullOrEmpty(ContactManager.MAIL_ADRESS) && !SaveData.instance.data.inviteCodeFlag);

            if (backGround != null) {

                // This reads activeInHierarchy, so an inactive parent counts as hidden and selects
                // the shorter height of 540.
                backGround.SetDimensions(backGround.width, inviteButton.activeInHierarchy ? BackgroundHeightOriginal : BackgroundHeight);

            }

            if (offsetPosY != null) {

                Vector3 temp = offsetPosY.transform.localPosition;
                temp.y = inviteButton.activeInHierarchy ? MessageWindowPosYOriginal : MessageWindowPosY;
                offsetPosY.transform.localPosition = temp;

            }

        }

        if (inputOkFlag && messageWindow != null) {

            // The check runs before the increment, so the close happens on the first frame after
            // the total passes 2 seconds. It repeats every frame until OpenInviteCodeWindow clears
            // inputOkFlag.
            if (closeCount >= CloseTime) {

                if (MainManager.instance != null) {

                    MainManager.instance.DisplayFillter = false;

                }

                messageWindow.Close();

            }

            closeCount += Time.deltaTime;

        }

    }

    #endregion

    #region InviteReward

    private void LoadInviteReward() {

        // Request arguments alternate name and value; here there is the single device_id pair.
        List<string> temp = new List<string>();
        temp.Add("device_id");
        temp.Add(Global.deviceId);

        JsonOperation jo = JsonManager.Create(URL.LoadInviteRewardList, LoadInviteRewardSuccess, LoadInviteRewardFailure, null, temp.ToArray());

        jo.Start();

    }

    private void LoadInviteRewardSuccess(JsonOperation jo) {

        loadRewardList = jo.GetJson<LoadRewardList>();

        // A response that parses but has no reward_list goes to the failure handler, so no rows
        // are built.
        if (loadRewardList == null || loadRewardList.reward_list == null) {

            LoadInviteRewardFailure(jo);

            return;

        }

        InitRewardWindow();

    }

    private void LoadInviteRewardFailure(JsonOperation jo) {

    }

    #endregion

    #region InviteCode

    public void SubmitInviteCode(string inviteCode) {

        // Drops the call while an earlier request is pending, so repeated taps send only one
        // request.
        if (access) {

            return;

        }

        access = true;

        List<string> temp = new List<string>();
        temp.Add("device_id");
        temp.Add(Global.deviceId);
        temp.Add("invite_code");
        temp.Add(inviteCode);

        JsonOperation jo = JsonManager.Create(URL.SubmitInviteCode, SubmitInviteCodeSuccess, SubmitInviteCodeFailure, null, temp.ToArray());

        jo.Start();

    }

    private void SubmitInviteCodeSuccess(JsonOperation jo) {

        access = false;

        ErrorCode data = jo.GetJson<ErrorCode>();

        if (!errorLabel) {

            return;

        }

        errorLabel.gameObject.SetActive(true);

        // Error codes 1 to 4 each select an error message. Any other value, such as 0, counts as
        // success.
        switch (data.error_code) {

            case 1:

                // 招待コードが見つかりません。
                errorLabel.text = LocalizationCustom.Get("259");

                break;

            case 2:

                // 自分の招待コードは入力できません。
                errorLabel.text = LocalizationCustom.Get("260");

                break;

            case 3:

                // 既に誰かを招待しています。
                errorLabel.text = LocalizationCustom.Get("261");

                break;

            case 4:

                // 自分を招待しているなら入力できません。
                errorLabel.text = LocalizationCustom.Get("260");

                break;

            default:

                // 招待コードが登録され、招待した人数が1追加されました。
                errorLabel.text = LocalizationCustom.Get("262");

                // Saving this flag hides the invite button from the next Update onward and stops
                // OpenInviteCodeWindow from opening the input again.
                SaveData.instance.data.inviteCodeFlag = true;
                SaveData.instance.Save();

                if (MainManager.instance != null) {

                    MainManager.instance.DisplayFillter = true;

                }

                // Starts the auto-close countdown that Update runs.
                closeCount = 0.0f;
                inputOkFlag = true;

                break;
        
        }

    }
    
    private void SubmitInviteCodeFailure(JsonOperation jo) {

        access = false;

    }

    #endregion

    #region InputWindow

    /// <summary>
    /// Ignores an empty field. Otherwise it sends the text as typed, without trimming.
    /// </summary>
    private void SubmitInviteOkButton() {

        if (input.value.Length > 0) {

            SubmitInviteCode(input.value);

        }

    }

    /// <summary>
    /// Resets the title, prompt, input field and error label before opening. It does nothing once a
    /// code has been accepted.
    /// </summary>
    private void OpenInviteCodeWindow() {

        if (!SaveData.instance.data.inviteCodeFlag) {

            if (titleText) {

                titleText.text = LocalizationCustom.Get("263");

            }

            if (defaultText) {

                // 招待コードを入力してください
                // ※入力できるのは一度だけです。
                defaultText.text = LocalizationCustom.Get("264");

            }

            if (input) {

                input.value = string.Empty;

            }

            if (errorLabel) {

                errorLabel.gameObject.SetActive(false);

            }

            // Clearing this keeps Update from closing the window that is being opened.
            inputOkFlag = false;

            messageWindow.openFlag = true;

        }

    }

    #endregion

    #region RewardWindow

    /// <summary>
    /// Response body of a code submission; only error_code is read.
    /// </summary>
    [Serializable]
    public class ErrorCode {

        public int error_code;

    }

    /// <summary>
    /// One reward tier: the invite count that unlocks it, the present's category, id and amount,
    /// and its Japanese and English descriptions.
    /// </summary>
    [Serializable]
    public class RewardList {

        public int id;
        public int invite_needed_num;
        public int present_cat_id;
        public int present_id;
        public int present_volume;
        public string description;
        public string description_en;

    }

    /// <summary>
    /// The full reward response: the device's current invite count plus the list of tiers.
    /// </summary>
    [Serializable]
    public class LoadRewardList {

        public int invite_num;
        public List<RewardList> reward_list = new List<RewardList>();

    }
    
    public void InitRewardWindow() {

        if (loadRewardList == null || loadRewardList.reward_list == null || loadRewardList.reward_list.Count <= 0) {

            return;

        }

        if (rewardIndexBase == null) {

            return;

        }

        // A skipped null entry still advances i, so the rows after it keep their index-based
        // positions and a gap is left.
        for (int i = 0, n = loadRewardList.reward_list.Count; i < n; ++i) {

            if (loadRewardList.reward_list[i] == null) {

                continue;

            }

            // Each clone copies the template's scale and x and z position, and its y is offset by
            // i times IndexOffsetY.
            InviteRewardIndex temp = Instantiate(rewardIndexBase) as InviteRewardIndex;

            temp.transform.parent = draggablePanel.transform;
            temp.transform.localScale = rewardIndexBase.transform.localScale;
            temp.transform.localPosition = new Vector3(rewardIndexBase.transform.localPosition.x, rewardIndexBase.transform.localPosition.y + i * IndexOffsetY, rewardIndexBase.transform.localPosition.z);

            rewardList.Add(temp);

            if (maxInviteNum < loadRewardList.reward_list[i].invite_needed_num) {

                maxInviteNum = loadRewardList.reward_list[i].invite_needed_num;

            }

        }

        // The template is hidden after cloning, so only the filled copies show.
        rewardIndexBase.gameObject.SetActive(false);

        SetRewardIndex();

    }

    private void SetRewardIndex() {

        if (loadRewardList == null || loadRewardList.reward_list == null || loadRewardList.reward_list.Count <= 0) {

            return;

        }
        
        // Rows are matched to tiers by index, pairing rewardList[i] with reward_list[i].
        for (int i = 0, n = rewardList.Count; i < n; ++i) {

            if (rewardList[i] == null) {

                continue;

            }

            rewardList[i].itemNameLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? loadRewardList.reward_list[i].description : loadRewardList.reward_list[i].description_en;
            rewardList[i].getCountLabel.text = loadRewardList.reward_list[i].present_volume.ToString();
            // The amount label appears only for amounts above 1.
            rewardList[i].getCountLabel.gameObject.SetActive(loadRewardList.reward_list[i].present_volume > 1);

            // 招待した人数が〇〇〇人以上のお客様へ（ランク画像）
            rewardList[i].getRankLabel.text = LocalizationCustom.Get("265") + loadRewardList.reward_list[i].invite_needed_num;
            
            // アイコン判定
            bool clearFlag = loadRewardList.invite_num >= loadRewardList.reward_list[i].invite_needed_num;

            // A tier is cleared when invite_num reaches invite_needed_num. For example, 3 invites
            // clears tiers that need 1 or 3 but not one that needs 5. The icon call receives the
            // inverse of that flag.
            BuyDiamondWindow.SetSpriteName(rewardList[i].icon, (BuyDiamondWindow.Category)loadRewardList.reward_list[i].present_cat_id, loadRewardList.reward_list[i].present_id, !clearFlag);

            rewardList[i].clearLabel.gameObject.SetActive(clearFlag);

        }

        if (inviteMeter != null) {

            // The meter fill is the ratio of invites to the highest requirement: 3 invites against
            // a maximum of 10 gives 0.3, and the label below reads "3 / 10".
            inviteMeter.fillAmount = (float)loadRewardList.invite_num / (float)maxInviteNum;

        }

        if (inviteNumLabel != null) {

            // ○／○人
            inviteNumLabel.text = loadRewardList.invite_num + " / " + maxInviteNum;
        }

        if (inviteDescriptionLabel != null) {

            // ○人招待するごとにお祝いのプレゼントを送るよ
            inviteDescriptionLabel.text = LocalizationCustom.Get("266");
        
        }

    }

    /// <summary>
    /// Opens the reward window only after the rewards have loaded, and refills the rows from the
    /// stored response.
    /// </summary>
    private void OpenRewardWindow() {

        if (inviteRewardWindow != null) {

            if (loadRewardList != null && loadRewardList.reward_list != null && loadRewardList.reward_list.Count > 0) {

                inviteRewardWindow.openFlag = true;
                SetRewardIndex();

            }

        }

    }

    #endregion

}
