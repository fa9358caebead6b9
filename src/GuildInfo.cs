/*
 * Shows one guild's public fields in optional UI labels and passes the guild id, as a string, to a
 * GuildManager for two requests. Update rewrites every assigned label each frame, so changes to
 * the fields show up with no refresh call, and unassigned labels are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

public class GuildInfo : MonoBehaviour
{
    [SerializeField]
    GuildManager guildManager;

    [SerializeField]
    UILabel                        rankLabel;
    [SerializeField]
    UILabel                        nameLabel;
    [SerializeField]
    UILabel                        expLabel;
    [SerializeField]
    UILabel                        pointLabel;
    [SerializeField]
    UILabel                        membersLabel;
    [SerializeField]
    UILabel                        nadeNeededLabel;
    [SerializeField]
    UILabel                        insertDatetimeLabel;


    /// <summary>
    /// Starts at -1, so GuildInj and GuildMList send "-1" if it is never set.
    /// </summary>
    public int      id             = -1;
    public int      rank           = 0;
    public string   name           = String.Empty;
    public int      exp            = 0;
    public int      point          = 0;
    public int      masterId       = 0;
    public int      members        = 0;
    public int      nadeNeeded     = 0;
    public string   insertDatetime = String.Empty;

    void Update()
    {
        if (rankLabel != null)
        {
            // A rank of 0 or less leaves the label blank; rank 3 shows "3" followed by the
            // localized text for key "145".
            rankLabel.text = (rank > 0 ? rank + LocalizationCustom.Get("145") : String.Empty);
        }

        if (nameLabel != null)
        {
            // Adding String.Empty turns a null name into "" rather than null.
            nameLabel.text = name + String.Empty;
        }

        if (expLabel != null)
        {
            expLabel.text = exp + String.Empty;
        }

        if (pointLabel != null)
        {
            pointLabel.text = point + String.Empty;
        }

        if (membersLabel != null)
        {
            membersLabel.text = members + String.Empty;
        }

        if (nadeNeededLabel != null)
        {
            nadeNeededLabel.text = nadeNeeded + String.Empty;
        }

        if (insertDatetimeLabel != null)
        {
            insertDatetimeLabel.text = insertDatetime;
        }
    }
    
    public void GuildInj()
    {
        // With no manager assigned, the call does nothing and raises no error.
        if(guildManager == null)
        {
            return;
        }

        guildManager.GuildInj(id + String.Empty);
    }

    public void GuildMList()
    {
        if (guildManager == null)
        {
            return;
        }

        guildManager.GuildMemberList(id + String.Empty);
    }
}
