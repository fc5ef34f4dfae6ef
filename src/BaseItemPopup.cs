/*
 * Closes a popup by hiding this object's first child when either the exit or the OK button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseItemPopup : MonoBehaviour
{
    [SerializeField] private Button exitBtn;
    [SerializeField] private Button okBtn;
    
    private void Start() 
    {
        exitBtn.onClick.AddListener(ExitPopup);
        okBtn.onClick.AddListener(ExitPopup);
    }

    private void ExitPopup() 
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

}
