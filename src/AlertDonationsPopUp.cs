/*
 * Shows the pop-up in one of two modes, the alert panel or the info panel, writes the denarius
 * count (0 by default), then activates the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertDonationsPopUp : MonoBehaviour
{   
    [SerializeField] private GameObject _infoPanel = null;
    [SerializeField] private GameObject _alertPanel = null;
    [SerializeField] private Text _denariusCount = null;

    public void SetDenariusPopUp(bool fromAlert,int denariusCant = 0)
    {
        _infoPanel.SetActive(!fromAlert);
        _alertPanel.SetActive(fromAlert);
        _denariusCount.text = denariusCant.ToString();
        gameObject.SetActive(true);
    }
}
