/*
 * Keeps the points of interest received so far and shows each one twice, as a row in a list and as
 * a spawned object on the map. Points arriving through NewPoIrecieve are deduplicated by id and
 * stored in _currentPois; rows go to listaPuntos and map objects to _currentPoisGO. Row visibility
 * is recomputed from three filters that share state: the checked category buttons, a distance
 * limit in distanciaAFiltrar and the last search text. Each row stores its distance as text, and
 * several methods parse that text back, so its format is shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoShared;
using NorviRen.FollowDORLATRA;
using UnityEngine;
using UnityEngine.UI;
using GoDirections;

public class POIsManager : MonoBehaviour {
    private static POIsManager instance;

    public static POIsManager Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// The first instance to wake becomes Instance; a later one logs a warning and destroys its
    /// whole GameObject, not just this component. Instance stays null until that first Awake has
    /// run.
    /// </summary>
    private void Awake() {
        if (instance != null && instance != this) {
            Debug.LogWarning("No se permiten dos instancias del singleton 'PuntosDeInteresManager.Instance'");
            Destroy(gameObject);
        } else { instance = this; }

    }

    [SerializeField]
    private LocationManager _lm;
    [SerializeField]
    private GODirections _goDirections;
    public GameObject contentList;
	public GameObject puntoDeInteresPrefab;
    public GameObject buscador;
    public GameObject panelPuntos;
    public GameObject popUpDetalles;
    public GameObject[] botonesPuntos;
    [SerializeField]
    private Transform popUpItem;
    [SerializeField]
    private GameObject[] POIsPrefabs;
    public Sprite[] imagenes;
    public Button desactivarTodo;
    public bool filtroDistancia = false;
    public int distanciaAFiltrar;
    public GameObject[] buttonsDistance;
    public bool ocultarTodo = false;
    /// <summary>
    /// listaPuntos holds list rows and _currentPoisGO holds map objects; both are filled from the
    /// same points, but OrdenarListaDePuntos rebuilds only the rows.
    /// </summary>
    public List<GameObject> listaPuntos = new List<GameObject>();
    private readonly List<POI> _currentPois = new List<POI>();
    private readonly List<GameObject> _currentPoisGO = new List<GameObject>();
    public List<Vector2> puntoPedidos = new List<Vector2>();

    /// <summary>
    /// Last search Text passed to BuscarPunto; MostrarItem reads it, and null means no search.
    /// </summary>
    Text textoAbuscar;
    public POIPopUp PoiPopUp;


    void Start()
    {

        // A scene search is used only when the inspector left the field empty.
        if (_goDirections == null)
        {
            _goDirections = FindObjectOfType<GODirections>();
        }
        // Any inspector value is replaced by this large limit, so no row is cut by distance until
        // a distance button is pressed.
        distanciaAFiltrar = 1000000;
    }

    void Update()
    {

    }

    public void NewPoIrecieve(POI poi)
    {
        // A point whose id is already in _currentPois gets no second row or map object; nothing in
        // this class removes entries from that list.
        if (_currentPois.Any(x => x.id == poi.id)) return;

        _currentPois.Add(poi);
        AddNewRowPoi(poi);
        GenerateNewMapPoi(poi);
    }

    private void AddNewRowPoi(POI punto)
    {
        // The row prefab is read by child index: 0 icon, 1 name, 2 address, 4 distance text, with
        // index 3 fetched but left unchanged. Other methods read child 4 back, so the prefab's
        // child order must stay as it is.
        var itemObj = Instantiate(puntoDeInteresPrefab, contentList.transform);

        var imgContainer = itemObj.transform.GetChild(0).GetComponent<Image>().sprite;
        var text = itemObj.transform.GetChild(1).GetComponent<Text>();
        var direccion = itemObj.transform.GetChild(2).GetComponent<Text>();
        var latObj = itemObj.transform.GetChild(3).GetComponent<Text>();
        var lngObj = itemObj.transform.GetChild(4).GetComponent<Text>();

        // The icon is the single sprite whose name contains the point's type; no match leaves the
        // icon null, and two matches make SingleOrDefault throw.
        var image = imagenes.SingleOrDefault(x => x.name.Contains(punto.type.ToString()));
        itemObj.transform.GetChild(0).GetComponent<Image>().sprite = image;
        text.text = punto.name;
        direccion.text = punto.address;

        // The fifth child receives the distance, not the longitude: a distance of 1234.6 becomes
        // "1235 mts", and the filters and sorting parse this "<integer> mts" text back.
        lngObj.text = GetPointDistance(punto.lat, punto.lng);

        var itemData = itemObj.GetComponent<POIController>();
        itemData.id = punto.id;
        itemData.latitud = punto.lat;
        itemData.longitud = punto.lng;
        itemData.nombre = punto.name;
        itemData.data = punto;
        // The row's name becomes the type string; IsCategoryChecked parses it as a POI.Category,
        // so each type must equal an enum member name.
        itemObj.name = punto.type.ToString();

        listaPuntos.Add(itemObj);


        // With ocultarTodo set, a new row is hidden at once, whatever the filters would say.
        if (ocultarTodo) itemObj.SetActive(false);
    }


    string GetPointDistance(double lat, double lng)
    {
        // Distance is measured from _lm's current location; Math.Round rounds halves to even by
        // default, so 12.5 gives 12 and 13.5 gives 14.
        float result = _lm.currentLocation.DistanceFromPoint(new Coordinates(lat, lng));

        int roundedInt = (int)Math.Round(result);
        return $"{roundedInt} mts";
    }

    /// <summary>
    /// Flips the active state of each row whose name contains the lowercased category and of each
    /// map object whose name contains the category as given; no filter is consulted, so a flip can
    /// show a row that search or distance would hide.
    /// </summary>
    public void MostrarOcultarPuntos(string categoria) {

        string _cat = categoria.ToLower();

        if (!ocultarTodo)
            ocultarTodo = false;

        foreach (GameObject pto in listaPuntos)
        {
            POI.Category catPto = pto.GetComponent<POIController>().data.category;

            if (!pto.name.Contains(_cat))
            {
                continue;
            }
            bool estadoActual = pto.activeInHierarchy;
            pto.SetActive(!estadoActual);
        }

        foreach (GameObject _go in _currentPoisGO)
        {

            if (!_go.name.Contains(categoria))
            {
                continue;
            }

            bool estadoActual = _go.activeInHierarchy;
            _go.SetActive(!estadoActual);
        }
    }


    //boton category on Press
    public void MostrarOcultarPuntos(POI.Category categoria, bool activar) {

        if (!ocultarTodo)
            ocultarTodo = false;


        // Rows are matched by exact type string; turning a category on shows a row only if it also
        // passes the distance limit while filtroDistancia is set, and turning it off hides it
        // regardless.
        foreach (GameObject pto in listaPuntos)
        {
            string catPto = pto.GetComponent<POIController>().data.type;

            if (catPto != categoria.ToString())
            {
                continue;
            }


            if (activar)
            {
                pto.SetActive(filtroDistancia ? FiltrarItemDistancia(pto) : true);
            }
            else
            {
                pto.SetActive(false);
            }

        }

        // Map objects are matched by name containing the category text and follow activar
        // directly, with no distance check; the try sits inside the loop, so an error on one
        // object is logged and the rest are still processed.
        foreach (GameObject _go in _currentPoisGO)
        {
            try
            {

                if (_go.name.Contains(categoria.ToString()))
                {
                    _go.SetActive(activar);
                }
            }
            catch (Exception err)
            {
                Debug.LogError("ERROR MOSTRAR/OCULTAR" + err.Message);
                Debug.LogError("===>  cat: " + categoria + " => punto :" + _go.gameObject.name);
            }
        }
    }

    public void HideAll()
    {
        // The search field gets a single space and BuscarPunto(null) resets textoAbuscar to null,
        // so MostrarItem treats the search as empty afterwards; rows that BuscarPunto shows are
        // hidden by the loops below.
        InputField buscador_ = buscador.transform.GetChild(0).GetComponent<InputField>();
        buscador_.text = " ";
        BuscarPunto(null);

        foreach (GameObject pto in listaPuntos)
        {
            pto.SetActive(false);
        }
        foreach (GameObject _go in _currentPoisGO)
        {
            _go.SetActive(false);
        }

        // Every category button is unchecked, so later runs of BuscarPunto or
        // FiltrarItemsDistancia keep all rows hidden until a category is checked again.
        foreach (GameObject boton in botonesPuntos)
        {
            POIButton _poibtn = boton.GetComponent<POIButton>();
            _poibtn.isChecked = false;
            _poibtn.checkedImg.SetActive(false);
        }
    }

    public void PedirRutaDelPunto(double lat, double lng, string id)
    {
        Coordinates start = _goDirections.goMap.locationManager.currentLocation;
        Coordinates end = new Coordinates(lat, lng);
        // The route goes from goMap's location manager reading to the point, on foot; the
        // coroutine runs on this manager, so disabling it stops the request.
        StartCoroutine(_goDirections.RequestDirectionsWithCoordinates(start, end, null, GODirections.GOTravelModes.walking));
        panelPuntos.SetActive(false);
    }

    void BuscarPunto(Text texto)
    {
        textoAbuscar = texto;

        // A null Text counts as an empty search, which every name contains, so each row then
        // depends only on the category and distance checks.
        string txt = texto == null ? "" : texto.text;
        var lst = listaPuntos;
        lst = lst.Where(listaFiltrada => listaFiltrada.GetComponent<POIController>().nombre.ToUpper().Contains(txt.ToUpper())).ToList();

        foreach (GameObject pnt in listaPuntos)
        {
            POIController Objpnt = pnt.GetComponent<POIController>();

            // Matching is case-insensitive through ToUpper: searching "par" matches "Parque
            // Norte".
            if (Objpnt.nombre.ToUpper().Contains(txt.ToUpper()))
            {
                // FiltrarItemDistancia ignores filtroDistancia and relies on the large limit
                // stored while no distance is selected.
                pnt.SetActive(IsCategoryChecked(pnt.name) && FiltrarItemDistancia(pnt));
            }
            else
            {
                pnt.SetActive(false);
            }
        }
    }

    bool MostrarItem(GameObject item)
    {
        // Null or a single space means no search; the single space is what HideAll writes into the
        // field.
        if (textoAbuscar == null || textoAbuscar.text == " ")
        {
            return true;
        }
        else
        {
            string comparador = item.GetComponent<POIController>().nombre.ToUpper();
            return comparador.Contains(textoAbuscar.text.ToUpper());
        }
    }

    //De Ascendente a mas lejano
    public void OrdenarListaDePuntos()
    {
        // Rows are rebuilt sorted by nombre; the distance ordering below is only written to the
        // log.
        var listaOrdenada = listaPuntos.OrderBy(x => x.GetComponent<POIController>().nombre).ToList();
        // OrderBy is deferred, so this query reads listaPuntos only when the log loop runs, after
        // the list holds the new rows. Each key parses the distance text: "1235 mts" becomes "1235
        // ", and int.Parse accepts the trailing spaces.
        var listaOrdenadaPorCercania = listaPuntos.OrderBy(x => {
            string aux = x.transform.GetChild(4).GetComponent<Text>().text;
            aux = aux.Replace("mts", " ");
            return int.Parse(aux);
        });


        //LimpiarLista
        foreach (GameObject item in listaPuntos)
        {
            // Destroy takes effect at the end of the frame, so the old rows can still be read for
            // their data in the rebuild loop.
            Destroy(item);
        }

        listaPuntos.Clear();

        //Cargar la lista ordedenada
        foreach (GameObject item in listaOrdenada)
        {
            // AddNewRowPoi appends to listaPuntos and recomputes each distance from the current
            // location, so distances are refreshed by the rebuild.
            AddNewRowPoi(item.GetComponent<POIController>().data);
            // The new row keeps the shown or hidden state that the filters gave the row it replaces.
            listaPuntos[listaPuntos.Count - 1].SetActive(item.activeSelf);
        }

        Debug.LogWarning("MOSTRAR LISTA POR DISTANCIAS: ");
        foreach (GameObject item in listaOrdenadaPorCercania)
        {
            Debug.Log("Distancia " + item.transform.GetChild(4).GetComponent<Text>().text);
        }

    }

    public void SetDistanciaFiltrado(Button btn) {

        // Distance buttons are found by name and their names are parsed as the limit in metres, so
        // each name must be a unique integer.
        GameObject selectBtn = buttonsDistance.SingleOrDefault(x => x.name.Equals(btn.name));

        GameObject unselectedButton = buttonsDistance.SingleOrDefault(x => x.name.Equals(btn.name));
        Transform unselectedchild = unselectedButton?.transform.GetChild(0);

        Text textUnselected = unselectedchild.GetComponent<Text>();

        // Pressing the selected button again turns the filter off: with the limit at 500, pressing
        // "500" stores 999999 and restores default colours, while pressing "1000" sets 1000, greys
        // that button and resets every other button.
        if (distanciaAFiltrar == int.Parse(btn.name))
        {
            distanciaAFiltrar = 999999;
            selectBtn.gameObject.GetComponent<Image>().color = Color.white;
            textUnselected.color = Color.black;
            filtroDistancia = false;
        }
        else
        {
            filtroDistancia = true;
            distanciaAFiltrar = int.Parse(btn.name);
            selectBtn.gameObject.GetComponent<Image>().color = Color.gray;
            textUnselected.color = Color.white;

            foreach (var btns in buttonsDistance)
            {
                if (btns.name == btn.name)
                    continue;

                btns.gameObject.GetComponent<Image>().color = Color.white;
                btns.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }
        }

        // Every row's visibility is recomputed after either change.
        FiltrarItemsDistancia();

    }

    bool FiltrarItemDistancia(GameObject item)
    {
        string distancia = item.transform.GetChild(4).GetComponent<Text>().text;
        // Takes the integer before the first space, so "1235 mts" gives 1235; text without a space
        // makes Substring throw.
        string distanciaMetros = distancia.Substring(0, distancia.IndexOf(" "));
        int distancioIntItem = int.Parse(distanciaMetros);

        return distancioIntItem <= distanciaAFiltrar;
    }

    void FiltrarItemsDistancia()
    {
        foreach (GameObject item in listaPuntos)
        {
            string distancia = item.transform.GetChild(4).GetComponent<Text>().text;
            string distanciaMetros = distancia.Substring(0, distancia.IndexOf(" "));
            int distancioIntItem = int.Parse(distanciaMetros);


            // A row is shown only when its category is checked, its distance is within the limit
            // and MostrarItem accepts its name; any failed check hides it.
            if (IsCategoryChecked(item.name))
            {
                if (distancioIntItem > distanciaAFiltrar)
                {
                    item.SetActive(false);
                }
                else
                {
                    if (MostrarItem(item))
                    {
                        item.SetActive(true);
                    }
                    else
                    {
                        item.SetActive(false);
                    }
                }

            }
            else
            {
                item.SetActive(false);
            }
        }
    }

    bool IsCategoryChecked(string s)
    {
        var itemCat = GetCategoryByString(s);
        // Each category needs exactly one POIButton in botonesPuntos: none leaves btn null, and
        // two make SingleOrDefault throw.
        var btn = botonesPuntos.SingleOrDefault(x => x.GetComponent<POIButton>().Category == itemCat);
        return btn.GetComponent<POIButton>().isChecked;
    }

    public void MostrarSelectedItem(GameObject item)
    {

        // Reading activeInHierarchy means a second child under an inactive parent reads as hidden
        // and is switched on.
        bool estado = !item.transform.GetChild(1).gameObject.activeInHierarchy;
        item.transform.GetChild(1).gameObject.SetActive(estado);
    }

    public void CallNearbyPointByCategory(string s)
    {

        int radius = 12;
        double userActivity = 123.1;
        // Enum.Parse is case-sensitive here and throws on text that is not a POI.Category member
        // name.
        POI.Category categoria = (POI.Category)System.Enum.Parse(typeof(POI.Category), s);

        POIService.GetNearbyPoints(categoria, _lm.currentLocation);
    }

    public void CallNearbyPointByCategory(POI.Category categoria)
    {
        POIService.GetNearbyPoints(categoria, _lm.currentLocation);
    }

    public void SetPopUpDetalles(JSONObject res)
    {
        Debug.Log("res from detail ->" + res);
        var name = popUpDetalles.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        var telef = popUpDetalles.transform.GetChild(1).GetChild(1).GetComponent<Text>();
        var web = popUpDetalles.transform.GetChild(1).GetChild(2).GetComponent<Text>();
        var horario = popUpDetalles.transform.GetChild(1).GetChild(3).GetComponent<Text>();

        // Only the first element of res is read; Replace strips every double quote from the
        // printed value, so a value printed as "Mon-Fri" with its quotes shows as Mon-Fri.
        name.text = res[0]["name"].ToString().Replace("\"", "");
        telef.text = "Teléfono: " + res[0]["phone"].ToString().Replace("\"", "");
        web.text = "Web: " + res[0]["web"].ToString().Replace("\"", "");
        horario.text = "Horarios: " + res[0]["openingHours"].ToString().Replace("\"", "");

        popUpDetalles.SetActive(true);
    }

    public void LevantaPopPuntoDeInteres(POI punto)
    {
        Debug.Log("Item '" + punto.id + "' clickeado");

        var trans = popUpItem.transform;
        // The popup object is reused, so each field it shows is reset here; the icon comes from
        // one fixed Resources path, not from the point.
        Sprite itemImg = Resources.Load<Sprite>("icono/isologo-FollowJC");

        trans.GetChild(1).GetChild(0).GetComponent<Image>().sprite = itemImg;
        trans.GetChild(2).GetComponent<Text>().text = "";
        trans.GetChild(4).gameObject.SetActive(false);
        // The button under child 6 is shown and labelled "GO"; these fixed child indices tie the
        // method to the popup prefab's layout.
        trans.GetChild(6).GetChild(1).gameObject.SetActive(true);
        trans.GetChild(6).GetChild(1).GetChild(0).GetComponent<Text>().text = "GO";

        var name = trans.GetChild(3).GetChild(0).GetComponent<Text>();
        var description = trans.GetChild(3).GetChild(1).GetComponent<Text>();

        name.text = punto.name;
        description.text = punto.address;

        trans.gameObject.SetActive(true);
    }

    void GenerateNewMapPoi(POI punto)
    {
        Debug.LogWarning("Instanciando punto de interes" + punto);
        // The map prefab is the single one whose name contains the type; with none, the point
        // keeps its row but gets no map object, and two matches make SingleOrDefault throw.
        var itemPrefab = POIsPrefabs.SingleOrDefault(x => x.name.Contains(punto.type));

        if (itemPrefab != null)
        {
            GameObject mapItem = MapObjSpawner.Spawn(itemPrefab, punto.lat, punto.lng, null);

            _currentPoisGO.Add(mapItem);

            // The added POIItem carries the same id that ShowPopUp looks up in _currentPois.
            var itemScript = mapItem.AddComponent<POIItem>();
            itemScript.id = punto.id;
        }
    }

    POI.Category GetCategoryByString(string s)
    {
        return (POI.Category)System.Enum.Parse(typeof(POI.Category), s);
    }

    public void ShowPopUp(string id)
    {
        // Null, empty and unknown ids are ignored; a known point fills the popup with name, type
        // and address and keeps the POI itself in PoiPopUp.poi.
        if (string.IsNullOrEmpty(id)) return;

        var poi = _currentPois.FirstOrDefault(x => x.id == id);
        if (poi != null)
        {
            PoiPopUp.gameObject.SetActive(true);

            PoiPopUp.Name.text = poi.name;
            PoiPopUp.Detail.text = poi.type;
            PoiPopUp.SecondDetail.text = poi.address;
            PoiPopUp.poi = poi;
        }
    }
}
