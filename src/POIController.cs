/*
 * Row component for one point of interest: it stores the point's id, name, coordinates and data,
 * and in Start wires its route and contact buttons to POIsManager.
 */
using System;
using NorviRen.FollowDORLATRA;
using UnityEngine;
using UnityEngine.UI;

public class POIController : MonoBehaviour
{
    public string id;
    public string nombre;
    public double latitud;
    public double longitud;
    public string address;
    public POI data;
    public Button btnIr;
    public Button btnContacto;

    public GameObject selected;

    public Action onClick;

    void Start()
    {

        // The lambdas read the fields when clicked, so values assigned after Start, as
        // AddNewRowPoi does, still take effect.
        btnIr.onClick.AddListener(() => {
            POIsManager.Instance.PedirRutaDelPunto(latitud, longitud, id);
        });

        btnContacto.onClick.AddListener(() => {
            POIService.GetPointDetail(data.id, POIsManager.Instance.SetPopUpDetalles);
        });

    }

    void OnMouseOver()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
