/*
 * Shows a point of interest. Its Go button asks POIsManager for a route to the point's coordinates
 * and id, then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class POIPopUp : MonoBehaviour
{
    public Text Name;
    public Text Detail;
    public Text SecondDetail;
    public Button _goButton;


    public POI poi;

    private void Start()
    {
        _goButton.onClick.AddListener(OnGoButton);
    }

    private void OnGoButton()
    {
        POIsManager.Instance.PedirRutaDelPunto(poi.lat, poi.lng, poi.id);
        gameObject.SetActive(false);
    }

    
    private void Update()
    {
        
    }
}
