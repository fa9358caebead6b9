/*
 * Shows one guild member's row and keeps it in step with its public fields every frame. Update
 * first compares the saved user id with this row's id and with masterId, then writes the fields
 * into whichever labels are assigned. It also switches the visit, leave and expulsion sprites from
 * those two comparisons. Visit hands the member's name and id to the VisitManager.
 */
using UnityEngine;

public class GuildMemberInfo : MonoBehaviour
{
    [SerializeField] private VisitManager visitManager;
    [SerializeField] private UILabel rankLabel;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel plusPointLabel;
    [SerializeField] private UILabel pointLabel;
    [SerializeField] private UISprite visitSprite;
    [SerializeField] private UISprite leaveSprite;
    [SerializeField] private UISprite expulsionSprite;
    [SerializeField] private UILabel insertDatetimeLabel;

    public bool mySelf = false;
    public bool myGuild = false;
    public int rank = 0;
    public int id = -1;
    public int masterId = -1;
    public int level = 0;
    public string name = string.Empty;
    public int plusPoint = 0;
    public int point = 0;
    public string insertDatetime = string.Empty;

    void Update()
    {
        // Both flags are recomputed each frame, so they follow the signed-in user; until save data
        // exists they keep their last values.
        if (SaveData.instance != null && SaveData.instance.data != null)
        {
            mySelf = SaveData.instance.data.user_id == id;
            myGuild = SaveData.instance.data.user_id == masterId;
        }

        if (rankLabel != null)
        {
            // A rank of zero or less leaves the label blank; rank 3 shows "3" followed by the
            // localized suffix.
            rankLabel.text = rank > 0 ? rank + LocalizationCustom.Get("145", LocalizationCustom.LocalizeType.Normal) : string.Empty;
        }
        if (levelLabel != null)
        {
            levelLabel.text = string.Empty + level;
        }
        if (nameLabel != null)
        {
            nameLabel.text = name;
        }
        if (plusPointLabel != null)
        {
            plusPointLabel.text = string.Empty + plusPoint;
        }
        if (pointLabel != null)
        {
            pointLabel.text = string.Empty + point;
        }

        if (visitSprite != null)
        {
            // The visit sprite is shown on every row except the user's own, where the leave sprite
            // appears instead.
            visitSprite.gameObject.SetActive(!mySelf);
        }
        if (leaveSprite != null)
        {
            leaveSprite.gameObject.SetActive(mySelf);
        }
        if (expulsionSprite != null)
        {
            // Expulsion shows only when the current user is this row's masterId and the row is
            // someone else.
            expulsionSprite.gameObject.SetActive(myGuild && !mySelf);
        }

        if (insertDatetimeLabel != null)
        {
            insertDatetimeLabel.text = insertDatetime;
        }
    }

    void Visit()
    {
        if (visitManager == null)
        {
            return;
        }

        // The shared static FriendName is set before the manager is asked for this member's cage.
        VisitManager.FriendName = name;

        visitManager.SetVisitCage(id);
    }
}
