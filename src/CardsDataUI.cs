/*
 * Fills the album screen with the player's collected cards each time it is enabled. For the
 * biblical, Marian advocation and saints sections it takes the album's cards and keeps one per ID.
 * It then matches them to scene rows whose GameObject names are card IDs. Each matched row gets
 * art, a copy count and a click handler that passes the card to a detail panel and shows it. Each
 * section's counter and fill bar show progress against its number of rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CardsDataUI : MonoBehaviour
{
    [SerializeField]
    private CardAlbum _cardAlbum;

    [Header("BIBLICAL CHARACTER")]
    [Space(20f)]
    [SerializeField] private Text biblicalCant = null;
    [SerializeField] private Image biblicalFill = null;
    [Space(10f)]
    [SerializeField] private GameObject rowPrefab;
    [SerializeField] private Transform biblicalContentParent = null;
    public GameObject[] biblicalRows = null;

    [Header("MARIAN ADVOCATION")]
    [Space(20f)]
    [SerializeField] private Text marianAdvocationCant = null;
    [SerializeField] private Image marianAdvocationFill = null;
    [SerializeField] private Transform marianAdvocationParent = null;
    public GameObject[] marianAdvocationRows = null;


    [Header("SAINTS AND BLESSED")]
    [Space(20f)]
    [SerializeField] private Text saintsAndBlessedCant = null;
    [SerializeField] private Image saintsAndBlessedFill = null;
    [SerializeField] private Transform saintsAndBlessedParent = null;
    public GameObject[] saintsAndBlessedRows = null;

    [Header("WORK OF MERCY")]
    [Space(20f)]
    [SerializeField] private Text workOfMercyCant = null;
    [SerializeField] private Image workOfMercyFill = null;
    [SerializeField] private Transform workOfMercyParent = null;
    [SerializeField] private GameObject[] workOfMercyRows = null;

    [Space(10f)]
    [SerializeField] private Sprite defaultItemSprite;

    [Header("CONTAINERS")]
    [Space(20f)]
    [SerializeField] private GameObject _biblicalContainer;


    [Header("SETTERS")]
    [SerializeField] private BiblicalDetailSetter _biblicalDetail;
    [SerializeField] private SaintAndBlessedSetterUI _saintAndBlessedSetterUi;
    [SerializeField] private MAdvUIsetter _mAdvUIsetter;

    string _filterText;

    [SerializeField]
    private GameObject[] temporalRows;


    void Start()
    {
    }


    void OnEnable()
    {
        EnableOwnedCards();
    }

    void EnableOwnedCards()
    {

        Boo.Lang.List<Inventory> _inventories = GameManager.Instance.User.inventory;

        // One entry per card ID, so copies count once in the count and fill.
        CardData[] _ownedCards = _cardAlbum.GetAlbumCards<Biblical>().GroupBy(x => x.ID).Select(x => x.First()).ToArray();
        // The biblical counter shows distinct owned IDs even when no row exists for an ID.
        biblicalCant.text = _ownedCards.Length+"";
        // Held as a float so the division below is not integer division; for example, 3 owned of
        // 12 rows gives 0.25 rather than 0.
        float _countBiblical  = biblicalRows.Length ;
        biblicalFill.fillAmount = _ownedCards.Length/_countBiblical;

        foreach (var row in biblicalRows)
        {

            foreach (var crd in _ownedCards)
            {

                // Row names must parse as integers, because int.Parse throws on any other name and
                // stops the rest of the refresh.
                if (int.Parse(row.name) == crd.ID)
                {

                    Biblical data = CardDB.Instance.SearchByID<Biblical>(crd.ID);
                    // Copies are counted across the whole album, not the grouped array, so
                    // duplicates show up as the quantity.
                    int qty = _cardAlbum.GetAlbumCards<Biblical>().Count(x => x.ID ==crd.ID);
                    SetCardActive (row, qty, data.art);

                    // OnEnable runs on every opening, so listeners are cleared first; otherwise
                    // each opening would stack another handler on the same button.
                    row.GetComponent<Button>().onClick.RemoveAllListeners();
                    // data is a new local for each match, so each button's closure keeps its own
                    // card.
                    row.GetComponent<Button>().onClick.AddListener(delegate {
                        _biblicalDetail.data = data;
                        _biblicalDetail.gameObject.SetActive(true);
                    });
                }

            }
        }

        _ownedCards = _cardAlbum.GetAlbumCards<MarianAdvocation>().GroupBy(x => x.ID).Select(x => x.First()).ToArray();
        int countMAdvUnlocked = 0;
        foreach (var row in marianAdvocationRows)
        {

            foreach (var crd in _ownedCards)
            {

                if (int.Parse(row.name) == crd.ID)
                {

                    // Counted per matched row; an ID held twice counts once.
                    countMAdvUnlocked++;

                    int qty = _cardAlbum.GetAlbumCards<MarianAdvocation>().Count(x => x.ID == crd.ID);
                    MarianAdvocation data = CardDB.Instance.SearchByID<MarianAdvocation>(crd.ID);
                    SetCardActive(row, qty, data.art);

                    row.GetComponent<Button>().onClick.RemoveAllListeners();
                    row.GetComponent<Button>().onClick.AddListener(delegate {

                        _mAdvUIsetter.data = data;
                        _mAdvUIsetter.gameObject.SetActive(true);

                    });
                }

            }
        }

        marianAdvocationCant.text = countMAdvUnlocked +"";
        // Both operands are cast so that, for example, 5 matched of 20 rows gives 0.25.
        marianAdvocationFill.fillAmount = (float)countMAdvUnlocked / (float)marianAdvocationRows.Length;
       int _countSab = 0;
        foreach (var row in saintsAndBlessedRows)
        {

            foreach (var crd in _ownedCards)
            {

                if (int.Parse(row.name) == crd.ID)
                {

                    _countSab++;
                    MarianAdvocation data = CardDB.Instance.SearchByID<MarianAdvocation>(crd.ID);
                    int qty = _cardAlbum.GetAlbumCards<MarianAdvocation>().Count(x => x.ID == crd.ID);
                    SetCardActive(row, qty, data.art);


                    row.GetComponent<Button>().onClick.RemoveAllListeners();
                    row.GetComponent<Button>().onClick.AddListener(delegate {
                        _saintAndBlessedSetterUi.data = data;
                        _saintAndBlessedSetterUi.gameObject.SetActive(true);
                    });
                }

            }
          
        }
        saintsAndBlessedCant.text = _countSab + "";
        saintsAndBlessedFill.fillAmount = (float)_countSab / (float)saintsAndBlessedRows.Length;
        temporalRows = saintsAndBlessedRows;
    }

    /// <summary>
    /// Marks a row as owned with the given art and shows its copy count. Every row passed in must
    /// carry a CardUI component.
    /// </summary>
    private void SetCardActive(GameObject card, int qty, Sprite cardArt)
    {
        CardUI cardUI = card.GetComponent<CardUI>();
        cardUI.SetActive(cardArt, true);
        cardUI.SetQuantity(qty);
    }

    void SetListenerButton(System.Type type )
    {

        if(type == typeof(MarianAdvocation)){
            

        }



    }


    /// <summary>
    /// Lets other components read the same album this screen counts.
    /// </summary>
    public CardAlbum GetCardAlbum(){
		return _cardAlbum;
	}

}
