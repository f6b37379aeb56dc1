/*
 * A popup that passes the input field's text to OnOkButton when OK is pressed and hides itself on
 * cancel. Pressing OK does not close it.
 */
using UnityEngine;

public class PopupAddGrade : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.InputField   text;
    [SerializeField]
    private UnityEngine.UI.Button       okBtn;
    [SerializeField]
    private UnityEngine.UI.Button       cancelBtn;

    public  System.Action<string> OnOkButton;

    private void Awake()
    {
        if(okBtn)
        {
            okBtn.onClick.AddListener(() => { OnOkButton?.Invoke(text.text); }) ;
        }
        if(cancelBtn)
        {
            cancelBtn.onClick.AddListener(() => { gameObject.SetActive(false); });
        }
    }
}
