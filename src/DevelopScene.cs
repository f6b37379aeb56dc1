/*
 * Holds the references for an editor scene: button, tile and line templates, grade and stage
 * scroll lists, a map area, navigation and edit buttons, title texts, an add-grade popup and input
 * fields for slice counts and time. It has no methods, only public fields assigned in the
 * inspector.
 */
using UnityEngine;

public class DevelopScene : MonoBehaviour
{

    #region [Serialize]

    public GameObject                   selectGradeBtn;
    public GameObject                   selectStageBtn;
    public GameObject                   tileObj;
    public GameObject                   lineObj;

    public UnityEngine.UI.ScrollRect    gradeList;
    public UnityEngine.UI.ScrollRect    stageList;

    public GameObject                  mapField;

    public UnityEngine.UI.Button        mainGameSceneBtn;
    public UnityEngine.UI.Button        addLevel;
    public UnityEngine.UI.Button        removeLevel;
    public UnityEngine.UI.Button        addStage;
    public UnityEngine.UI.Button        removeStage;

    public UnityEngine.UI.Button        stageListBack;
    public UnityEngine.UI.Button        stageBack;
    public UnityEngine.UI.Button        saveStage;

    public UnityEngine.UI.Text          stageListTitle;
    public UnityEngine.UI.Text          stageTitle;

    public UnityEngine.UI.Button        preBtn;
    public UnityEngine.UI.Button        nextBtn;

    public UnityEngine.UI.Text          currSelectLineIndexText;
    public UnityEngine.UI.Button        addLineBtn;
    public UnityEngine.UI.Button        removeLineBtn;

    /// <summary>
    /// This popup raises OnOkButton with the grade name the user typed.
    /// </summary>
    public PopupAddGrade                popupAddLevel;

    /// <summary>
    /// InputField content is text, so the slice counts and time come in as strings.
    /// </summary>
    public UnityEngine.UI.InputField    widthSliceCountField;
    public UnityEngine.UI.InputField    heightSliceCountField;
    public UnityEngine.UI.InputField    timeField;

    #endregion
}
