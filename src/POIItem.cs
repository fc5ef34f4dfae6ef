/*
 * When the object is clicked or tapped, asks POIsManager to show the pop-up for this id, unless
 * the pointer is over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class POIItem : MonoBehaviour
{
    public string id;

    // Start is called before the first frame update
    void Start()
    {            
    }

    void OnMouseUpAsButton()
    {
        fingerID = 0;
        if (!EventSystem.current.IsPointerOverGameObject(fingerID))
        {
            Debug.Log("POI TOUCHED"+id);
            POIsManager.Instance.ShowPopUp(id);
        }
    }

    private int fingerID = -1;
}
