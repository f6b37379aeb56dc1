using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The level editor's scene ("Develop") and its prefabs, built as the scene file would set them.
/// </summary>
public static class DevelopSceneBuilder
{
    public static void Build()
    {
        Obj("Main Camera", null).AddComponent<Camera>();
        DevelopManager manager = Obj("DevelopManager", null).AddComponent<DevelopManager>();
        DevelopScene scene = Obj("DevelopScene", null).AddComponent<DevelopScene>();
        Set(manager, "m_Scene", scene);

        scene.selectGradeBtn = ListBtnPrefab<DevelopSelectLevelBtn>("SelectGradeBtn", 900f, 200f);
        scene.selectStageBtn = ListBtnPrefab<DevelopSelectStageBtn>("SelectStageBtn", 180f, 180f);
        scene.tileObj = TilePrefab();
        scene.lineObj = LinePrefab();

        // The tiles are world objects, outside the canvas.
        scene.mapField = Obj("MapField", null);

        RectTransform canvas = Ui("Canvas", null, Screen.width, Screen.height);

        scene.gradeList = Scroll("GradeList", canvas);
        scene.mainGameSceneBtn = Btn("MainGameSceneBtn", canvas, "GAME");
        scene.addLevel = Btn("AddLevel", canvas, "ADD LEVEL");
        scene.removeLevel = Btn("RemoveLevel", canvas, "REMOVE LEVEL");

        scene.stageListTitle = Label("StageListTitle", canvas, string.Empty);
        scene.stageList = Scroll("StageList", canvas);
        scene.addStage = Btn("AddStage", canvas, "ADD STAGE");
        scene.removeStage = Btn("RemoveStage", canvas, "REMOVE STAGE");
        scene.stageListBack = Btn("StageListBack", canvas, "BACK");

        scene.stageTitle = Label("StageTitle", canvas, string.Empty);
        scene.widthSliceCountField = Field("WidthSliceCountField", canvas);
        scene.heightSliceCountField = Field("HeightSliceCountField", canvas);
        scene.timeField = Field("TimeField", canvas);
        scene.preBtn = Btn("PreBtn", canvas, "<");
        scene.currSelectLineIndexText = Label("CurrSelectLineIndexText", canvas, string.Empty);
        scene.nextBtn = Btn("NextBtn", canvas, ">");
        scene.addLineBtn = Btn("AddLineBtn", canvas, "ADD LINE");
        scene.removeLineBtn = Btn("RemoveLineBtn", canvas, "REMOVE LINE");
        scene.saveStage = Btn("SaveStage", canvas, "SAVE");
        scene.stageBack = Btn("StageBack", canvas, "BACK");

        RectTransform popup = Ui("PopupAddLevel", canvas, 800f, 600f);
        scene.popupAddLevel = popup.gameObject.AddComponent<PopupAddGrade>();
        Set(scene.popupAddLevel, "text", Field("LevelNameField", popup));
        Set(scene.popupAddLevel, "okBtn", Btn("OkBtn", popup, "OK"));
        Set(scene.popupAddLevel, "cancelBtn", Btn("CancelBtn", popup, "CANCEL"));
    }

    private static InputField Field(string name, Transform parent)
    {
        return Ui(name, parent, 300f, 100f).gameObject.AddComponent<InputField>();
    }

    /// <summary>A list button: a Button with a Title text and a CheckBox toggle, driven by T.</summary>
    private static GameObject ListBtnPrefab<T>(string name, float width, float height) where T : Component
    {
        Button button = Btn(name, null, null);
        RectTransform rt = Size(button, width, height);
        T btn = rt.gameObject.AddComponent<T>();
        Set(btn, "m_SelectBtn", button);
        Set(btn, "m_Title", Label("Title", rt, string.Empty));
        Set(btn, "m_CheckBox", Check("CheckBox", rt, null));
        Engine.RegisterPrefab("Develop/Prefabs/" + name, rt.gameObject);
        return rt.gameObject;
    }

    private static GameObject TilePrefab()
    {
        GameObject tile = Obj("Tile", null);
        tile.AddComponent<SpriteRenderer>().size = Vector2.one;
        tile.AddComponent<BoxCollider2D>();
        tile.AddComponent<DevelopTile>();
        Engine.RegisterPrefab("Develop/Prefabs/Tile", tile);
        return tile;
    }

    private static GameObject LinePrefab()
    {
        GameObject line = Obj("Line", null);
        DevelopLine developLine = line.AddComponent<DevelopLine>();
        Set(developLine, "m_spRenderer", line.AddComponent<SpriteRenderer>());
        TextMesh count = Mesh("Count", line.transform);
        Set(developLine, "m_MeshRenderer", count.GetComponent<MeshRenderer>());
        Set(developLine, "m_Text", count);
        Engine.RegisterPrefab("Develop/Prefabs/Line", line);
        return line;
    }
}
