using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene ("Game") and its prefabs, built as the scene file would set them.
/// </summary>
public static class GameScene
{
    private static readonly string[] s_TileColors = { "#F64851FF", "#2F9BFFFF", "#FFC400FF", "#3CC864FF", "#A05AFFFF", "#FF8A3CFF", "#25C8C8FF", "#FF5AC8FF" };

    public static void Build(string boostBannerUrl)
    {
        RegisterPrefabs();

        Obj("Main Camera", null).AddComponent<Camera>();
        GameManager gameManager = Obj("GameManager", null).AddComponent<GameManager>();
        AdsManager ads = Obj("AdsManager", null).AddComponent<AdsManager>();
        MapManager map = Obj("MapManager", null).AddComponent<MapManager>();

        Set(ads, "AndroidAdUnitId", "ca-app-pub-0000000000000000/1111111111");
        Set(ads, "IOSAdUnitId", "ca-app-pub-0000000000000000/2222222222");
        Set(ads, "AndroidPlacementId", new string[] { "DEFAULT-0000001", "REWARD-0000002" });
        Set(ads, "IOSPlacementId", new string[] { "DEFAULT-0000003", "REWARD-0000004" });
        Set(ads, "admob_AndroidAppID", "ca-app-pub-0000000000000000~3333333333");
        Set(ads, "admob_IOSAppID", "ca-app-pub-0000000000000000~4444444444");
        Set(ads, "vungle_AndroidAppID", "vungle-android-app");
        Set(ads, "vungle_IOSAppID", "vungle-ios-app");
        Set(ads, "unity_AndroidGameID", "1000001");
        Set(ads, "unity_IOSGameID", "1000002");
        Set(ads, "unity_PlacementId", "rewardedVideo");

        RectTransform canvas = Ui("Canvas", null, Screen.width, Screen.height);
        UIController ui = canvas.gameObject.AddComponent<UIController>();

        Set(gameManager, "m_UIController", ui);
        Set(gameManager, "m_MapMgr", map);
        Set(gameManager, "m_AdsMgr", ads);
        Set(gameManager, "m_BoostBannerUrl", boostBannerUrl ?? string.Empty);

        Set(ui, "m_DevelopMode", Btn("DevelopMode", canvas, "DEVELOP"));
        Set(ui, "m_BtnSound", Obj("BtnSound", canvas).AddComponent<AudioSource>());
        Set(ui, "m_StageClearSound", Obj("StageClearSound", canvas).AddComponent<AudioSource>());

        RectTransform main = Ui("MainPanel", canvas);
        Set(ui, "m_MainPanel", main.gameObject);
        Set(ui, "m_LevelScrollView", Scroll("LevelScrollView", main));
        Set(ui, "m_Sound", Check("Sound", main, "SOUND"));
        Button trophy = Btn("Trophy", main, "TROPHY");
        Button board = Btn("ReaderBoard", main, "LEADERBOARD");
        Button more = Btn("MoreGame", main, "MORE GAMES");
        Set(ui, "m_Trophy", trophy);
        Set(ui, "m_ReaderBoard", board);
        Set(ui, "m_MoreGame", more);

        RectTransform select = Ui("StageSelectPanel", canvas);
        Set(ui, "m_StageSelectPanel", select.gameObject);
        Image titleImage = Ui("TitleImage", select, 1000f, 200f).gameObject.AddComponent<Image>();
        Set(ui, "m_TitleImage", titleImage);
        Set(ui, "m_TitleInfo", Label("TitleInfo", titleImage.transform, string.Empty));
        ScrollRect stages = Scroll("StageScrollView", select);
        Set(ui, "m_StageScrollView", stages);
        RectTransform bannerRect = Ui("BoostBanner", stages.content, 900f, 0f);
        BoostBanner banner = bannerRect.gameObject.AddComponent<BoostBanner>();
        Set(banner, "m_Image", bannerRect.gameObject.AddComponent<Image>());
        Set(banner, "m_Btn", bannerRect.gameObject.AddComponent<Button>());
        bannerRect.gameObject.SetActive(false);
        Set(ui, "m_BoostBanner", banner);
        Button selectBack = Btn("StageSelectBack", select, "BACK");
        Set(ui, "m_StageSelectBack", selectBack);

        RectTransform play = Ui("GameViewPanel", canvas);
        Set(ui, "m_GameViewPanel", play.gameObject);
        Set(ui, "m_StageTitle", Label("StageTitle", play, string.Empty));
        Set(ui, "m_StageTimer", Label("StageTimer", play, string.Empty));
        Slider slider = Ui("TimeSliderBar", play, 900f, 40f).gameObject.AddComponent<Slider>();
        RectTransform fill = Ui("Fill", Ui("Fill Area", slider.transform));
        fill.gameObject.AddComponent<Image>();
        slider.fillRect = fill;
        Set(ui, "m_TimeSliderBar", slider);
        Set(ui, "m_TimeSliderBarHandle", Ui("Handle", Ui("Handle Slide Area", slider.transform)).gameObject.AddComponent<Image>());
        Button getTip = Btn("GetTip", play, "GET TIP");
        Set(ui, "m_GetTip", getTip);
        Set(ui, "m_Timer", Label("Timer", play, string.Empty));
        Button useTip = Btn("UseTip", play, "USE TIP");
        Set(ui, "m_UseTip", useTip);
        Set(ui, "m_UseTipCount", Label("UseTipCount", play, string.Empty));
        Button reset = Btn("Reset", play, "RESET");
        Set(ui, "m_Reset", reset);
        Button playBack = Btn("GameViewBack", play, "BACK");
        Set(ui, "m_GameViewBack", playBack);

        RectTransform clear = Ui("StageClearPanel", play);
        Set(ui, "m_StageClearPanel", clear.gameObject);
        Label("Text", clear, "STAGE CLEAR");
        Set(ui, "m_StageClearAnimationPanel", Ui("StageClearAnimationPanel", clear));
        Button next = Btn("NextStageBtn", clear, "NEXT STAGE", "NextStageBtnText");
        Button toMain = Btn("ViewMainBtn", clear, "GO TO MAIN", "GotomainBtnText");
        Set(ui, "m_NextStageBtn", next);
        Set(ui, "m_ViewMainBtn", toMain);
        Set(ui, "m_NextStageBtnText", next.GetComponentInChildren<Text>());
        Set(ui, "m_GotomainBtnText", toMain.GetComponentInChildren<Text>());

        RectTransform timeOver = Ui("TimeOverPanel", play);
        Set(ui, "m_TimeOverPanel", timeOver.gameObject);
        Label("Text", timeOver, "TIME OVER");
        Button retry = Btn("RetryBtn", timeOver, "RETRY");
        Button timeOverMain = Btn("TimeOverViewMainBtn", timeOver, "GO TO MAIN");
        Set(ui, "m_RetryBtn", retry);
        Set(ui, "m_TimeOverViewMainBtn", timeOverMain);

        RectTransform review = Ui("LeaveReviewPanel", canvas);
        Set(ui, "m_LeaveReviewPanel", review.gameObject);
        Label("Text", review, "DO YOU LIKE THE GAME?");
        Button leaveReview = Btn("LeaveReview", review, "LEAVE A REVIEW");
        Button closeReview = Btn("CloseReview", review, "LATER");
        Set(ui, "m_LeaveReview", leaveReview);
        Set(ui, "m_CloseReview", closeReview);

        RectTransform quit = Ui("QuitGamePanel", canvas);
        Set(ui, "m_QuitGamePanel", quit.gameObject);
        Set(ui, "m_QuitGameText", Label("QuitGameText", quit, "DO YOU WANT TO QUIT?"));
        Button x = Btn("X", quit, "X");
        Button o = Btn("O", quit, "O");
        Button quitMore = Btn("QuitMoreGame", quit, "MORE GAMES");
        Set(ui, "m_X", x);
        Set(ui, "m_O", o);
        Set(ui, "m_QuitMoreGame", quitMore);

        Set(ui, "m_BtnTextsNormal", Texts(trophy, board, more, quitMore, leaveReview, closeReview));
        Set(ui, "m_BtnTextsBold", Texts(selectBack, getTip, useTip, reset, playBack, retry, timeOverMain, x, o));
    }

    private static Text[] Texts(params Button[] buttons)
    {
        return System.Array.ConvertAll(buttons, (Button b) => b.GetComponentInChildren<Text>());
    }

    private static void RegisterPrefabs()
    {
        Button levelButton = Btn("SelectLevelBtn", null, null);
        RectTransform level = Size(levelButton, 900f, 200f);
        SelectLevelBtn levelBtn = level.gameObject.AddComponent<SelectLevelBtn>();
        Set(levelBtn, "m_SelectBtn", levelButton);
        Set(levelBtn, "m_LockPanel", Ui("LockPanel", level).gameObject.AddComponent<Image>());
        Set(levelBtn, "m_Icon", Ui("Icon", level).gameObject.AddComponent<Image>());
        Set(levelBtn, "m_Title", Label("Title", level, string.Empty));
        Set(levelBtn, "m_Lock", Label("Lock", level, "LOCKED").gameObject);
        Set(levelBtn, "m_ColorCode", new string[] { "#3CC864FF", "#2F9BFFFF", "#FFC400FF", "#A05AFFFF", "#FF8A3CFF" });
        Engine.RegisterPrefab("Game/Prefabs/SelectLevelBtn", level.gameObject);

        Button stageButton = Btn("SelectStageBtn", null, null);
        RectTransform stage = Size(stageButton, 180f, 180f);
        SelectStageBtn stageBtn = stage.gameObject.AddComponent<SelectStageBtn>();
        Set(stageBtn, "m_SelectBtn", stageButton);
        Set(stageBtn, "m_Title", Label("Title", stage, string.Empty));
        Set(stageBtn, "m_ClearColorCode", "#FFC400FF");
        Engine.RegisterPrefab("Game/Prefabs/SelectStageBtn", stage.gameObject);

        GameObject tileObj = Obj("Tile", null);
        Tile tile = tileObj.AddComponent<Tile>();
        Set(tile, "m_Ani", tileObj.AddComponent<Animation>());
        Set(tile, "m_Collider", tileObj.AddComponent<BoxCollider2D>());
        Set(tile, "m_Empty", SpriteObj("Empty", tileObj.transform));
        Set(tile, "m_Fill", SpriteObj("Fill", tileObj.transform));
        Set(tile, "m_Dir", SpriteObj("Dir", Obj("DirPivot", tileObj.transform).transform));
        Set(tile, "m_Count", Mesh("Count", tileObj.transform));
        Set(tile, "m_ColorCode", s_TileColors);
        Engine.RegisterPrefab("Game/Prefabs/Tile", tileObj);

        // Missing art: the clear animation is a blank placeholder.
        Engine.RegisterPrefab("Game/Prefabs/Clear Spine Animation", Obj("Clear Spine Animation", null));
    }
}
