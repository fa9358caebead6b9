// The scene table: the puzzle stage and the stage map.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildStage()
    {
        Roots(typeof(GameManager), typeof(ReadyWindow), typeof(ResultWindow), typeof(MissionWindow), typeof(TimeGauge), typeof(Score),
            typeof(LevelMeter), typeof(StarManager), typeof(CreateBlockManager), typeof(CatSkillSelectWindow), typeof(TalkEvent),
            typeof(StageShareButton), typeof(Heart), typeof(NoLifeWindow), typeof(BuyCheckWindow), typeof(DiamondShop),
            typeof(StageModeManager), typeof(BlockManager), typeof(CityHeader), typeof(UnityAdsButton));
    }

    static void BuildStageSelect()
    {
        Roots(typeof(StageMapManager), typeof(Heart), typeof(TouchParticle), typeof(UserStageManager));
    }
}
