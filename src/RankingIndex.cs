/*
 * Shows one player's event ranking row and opens that player's page on request. InitializeEvent
 * fills the labels and icons, then stores the user id and event flag that Visit reads later.
 */
using UnityEngine;
using System;

public class RankingIndex : MonoBehaviour {
    public UILabel playerName;
    public UILabel rank;
    public UILabel date;
    public UILabel point;
    public UILabel stage;
    public UILabel country;
    public UISprite countrySprite;
    public UISprite animalIcon;
    public GameObject visitButton;
    public UISprite effectIcon;
    public int userId;
 
    private bool isEvent;

    //訪問
    public void Visit() {
        // Non-positive ids have no page to visit, so the call does nothing.
        if (userId <= 0) {
            return;
        }

        // Only non-event rows ask for the ranking window to reopen afterwards.
        if (isEvent == false) {
            //画面情報を記憶
            PostManager.SetAutoOpen(PostManager.WindowType.Ranking);
        }

        PostManager.VisitFromUserId(userId, 0);
    }

    public void InitializeEvent(EventManager.EventRankJson.Rank Rank, int rankNo) {
        isEvent = true;

        playerName.text = Rank.userName;
        rank.text = EventManager.GetRankingText(rankNo);
        point.text = Rank.userScore.ToString() + "pt";
        country.text = Rank.countryCode;
        countrySprite.spriteName = Rank.countryCode.ToUpper();

        // Non-positive icon ids fall back to 1, written back into the passed entry.
        if (Rank.iconId <= 0) {
            Rank.iconId = 1;
        }

        // Size 0 keeps full scale; any other size shrinks the icon to 0.7.
        animalIcon.transform.SetLocalScale((Rank.iconSize == 0) ? 1.0f : 0.7f);
        CatManager.SetImageNGUI(animalIcon, Rank.iconId);
        if (effectIcon != null) {
            effectIcon.atlas = MainManager.instance.atlasList.GetCatEffectAtlas(SaveData.instance.GetMstCatEffect(Rank.iconEffect));
            effectIcon.spriteName = "Cat_Effect_" + Rank.iconEffect;
        }

        // Shown only for positive ids, matching the guard in Visit.
        visitButton.SetActive(Rank.userId > 0);
        userId = Rank.userId;
    }
}
