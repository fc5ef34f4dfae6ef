/*
 * Toggles the map display of one POI category. Each click flips the checked image and isChecked
 * and tells POIsManager to show or hide that category. When the category is turned on, it also
 * requests nearby points of that category.
 */
using UnityEngine;
using UnityEngine.UI;

public class POIButton : MonoBehaviour
{
    [SerializeField] private POI.Category category;
    public POI.Category Category => category;    
    
    private Button pointButton;
    public bool isChecked;
    public GameObject checkedImg;


    private void Awake()
    {
        pointButton = this.gameObject.GetComponent<Button>();
        // The checked image must be the button's second child. It is read from the hierarchy here
        // and replaces any value set in the inspector.
        checkedImg = this.transform.GetChild(1).gameObject;
    }

    private void Start()
    {
        SuscribeToClick();
    }

    public void SuscribeToClick()
    {
        pointButton.onClick.AddListener(MostrarOcultarCategoria);
    }

    public void MostrarOcultarCategoria()
    {
        if (checkedImg.activeInHierarchy || isChecked)
        {
            POIsManager.Instance.MostrarOcultarPuntos(Category, false);
            checkedImg.SetActive(false);
            this.isChecked = false;
        }
        else
        {
            checkedImg.SetActive(true);
            POIsManager.Instance.MostrarOcultarPuntos(Category, true);
            POIsManager.Instance.CallNearbyPointByCategory(Category);
            this.isChecked = true;
        }
    }
}
