/*
 * Screen navigation and exit controls: a list of open screens that CloseWindow pops, an Escape key
 * that opens the quit popup, and a tutorial button. It can quit after disconnecting the local
 * player, or return to the Menu scene after telling ICleanable components, such as ETeamService,
 * to release their socket listeners.
 */
using System;
using Networking.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ayudas;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


public class EscapeButton : MonoBehaviour
{
    private List<GameObject> openScreens;

    [SerializeField] private Button _openTutorial;

    TutorialSlidesUIController _tutorial;
    private TutorialController _quickMessages;

    private GameObject firstScreenOpen;
    [SerializeField] private GameObject popUpForCloseGame;

    void OnValidate()
    {
    }

    void Start()
    {
        // The list begins with one entry, so CloseWindow does nothing until AddCurrentScreen has
        // pushed at least one more.
        openScreens = new List<GameObject>() {firstScreenOpen};

        _openTutorial.onClick.AddListener(() =>
        {
            // Both controllers are looked up on the first click and kept for later clicks.
            if (_tutorial == null)
            {
                _tutorial = FindObjectOfType<TutorialSlidesUIController>();
            }

            if (_quickMessages == null)
                _quickMessages = FindObjectOfType<TutorialController>();

            _tutorial.OpenTutorial();
            popUpForCloseGame.SetActive(false);
        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            popUpForCloseGame.SetActive(true);
        }
    }


    public void CloseWindow(GameObject screen)
    {
        if (openScreens.Count > 1)
        {
            screen.SetActive(false);
            // The given screen is hidden, while the last entry of the list is removed, whichever
            // it is.
            openScreens.RemoveAt(openScreens.Count -
                                 1);
        }
    }

    public void AddCurrentScreen(GameObject currentScreen)
    {
        openScreens.Add(currentScreen);
        currentScreen.SetActive(true);
    }
    
    public void QuitGame()
    {
        // Desuscribimos el player del juego y salimos
        NetworkService ns = FindObjectOfType<NetworkService>();
        ns.DisconnectLocalPlayer();
        Application.Quit();
    }
    
    public void BackMenu()
    {

        //Buscar entre todas las escenas con el tag "DataContainer"
        //los scripts que tengan una interface ICleanable y ejecutar la función OnSceneChange() en cada uno
        GameObject[] containers = GameObject.FindGameObjectsWithTag("DataContainer");
        var cleanables = new List<ICleanable>();
        System.Array.ForEach(containers, x => cleanables.AddRange(x.GetComponents<ICleanable>()));
        // Cleanables are first gathered from every tagged container, and each OnSceneChange then
        // runs before the Menu scene loads.
        System.Array.ForEach(cleanables.ToArray(), c => c.OnSceneChange());

        SceneManager.LoadScene("Menu");
    }
}
