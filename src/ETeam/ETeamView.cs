/*
 * Mirrors the team state held by ETeamManager into Unity UI panels, text fields and a list of
 * spawned member views. On enable it redraws the whole screen and then subscribes to the manager's
 * events, unsubscribing again on disable. Member views are kept in a dictionary keyed by member
 * Id, so add, update and remove events touch a single entry. A full redraw first recycles views
 * whose Id the manager no longer reports, then upserts every current member while summing their
 * scores. The confirm buttons forward non-empty input text to the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using WebSocketSharp;

namespace ETeam
{
    class ETeamView : MonoBehaviour
    {
        ETeamManager teamCtrl;
        /// <summary>
        /// One spawned view per member Id; new entries go through Dictionary.Add, which throws if
        /// the Id is already present.
        /// </summary>
        readonly Dictionary<int, ETeamMemberView> members = new Dictionary<int, ETeamMemberView>();

        [SerializeField] private ETeamMemberView memberPrefab;
        [SerializeField] private Transform membersView;
        [SerializeField] private Text teamName;
        [SerializeField] private Text teamScore;
        [SerializeField] private Button invitePlayerbtn;
        [SerializeField] private Button _confirmCreateEteam;
        [SerializeField] private Button _confirmInviteMember;
        [SerializeField] private InputField _inputInvite;
        [Space(20)]
        [Header("PANELES")]
        [SerializeField] private GameObject _panelEteam;
        [SerializeField] private GameObject _panelNoEteam;
        [SerializeField] private GameObject _panelNoSignal;
        [SerializeField] private GameObject _panelCreateEteam;
        [SerializeField] private GameObject _panelInviteMember;
        [SerializeField] private GameObject _panelLoading;
        [SerializeField] private InputField _inputCreate;
        [Space(10)]
        [Header("Pop up error invitation")]
        [SerializeField] private Text _invitationTitle;
        [SerializeField] private Text _invitationDesc;
        [SerializeField] private GameObject _popUpInvitation;

        void Awake()
        {
            // Awake runs before OnEnable, so the manager is found before OnEnable reads it and
            // subscribes.
            teamCtrl = FindObjectOfType<ETeamManager>();
        }

        void Start()
        {
            _confirmInviteMember?.onClick.AddListener(() =>
            {
                // Empty text is ignored; after an invite is sent the field is cleared, while the
                // create field below keeps its text.
                if(!_inputInvite.text.IsNullOrEmpty())
                {
                    teamCtrl.InviteNewMember(_inputInvite.text);
                    _inputInvite.text = string.Empty;
                }
            });

            _confirmCreateEteam?.onClick.AddListener(()=>
            {
                if(!_inputCreate.text.IsNullOrEmpty())
                {
                    teamCtrl.CreateNewEteam(_inputCreate.text);
                }
            });
        }

        void OnDestroy()
        {
            invitePlayerbtn?.onClick.RemoveAllListeners();
        }

        void OnEnable()
        {
            // Redrawing before subscribing shows any changes made while this view was disabled.
            SetETeamScreen();

            teamCtrl.onUpdateETeam += SetETeamScreen;
            teamCtrl.onMemberUpdate += UpsertMember;
            teamCtrl.onMemberAdd += AddMember;
            teamCtrl.onMemberRemove += RemoveMember;
            teamCtrl.onNoEteam += ShowNoEteamPanel;
        }

        void OnDisable()
        {
            // Mirrors the subscriptions in OnEnable so a disabled view receives no manager events.
            teamCtrl.onUpdateETeam -= SetETeamScreen;
            teamCtrl.onMemberUpdate -= UpsertMember;
            teamCtrl.onMemberAdd -= AddMember;
            teamCtrl.onMemberRemove -= RemoveMember;
            teamCtrl.onNoEteam -= ShowNoEteamPanel;
        }

        private void ShowNoEteamPanel()
        {
            _panelNoEteam.SetActive(true);
            _panelLoading.SetActive(false);
        }

        void SetETeamScreen()
        {
            // An exception from either step is only logged; if SetTeamData throws, SetMembers does
            // not run.
            try
            {
                SetTeamData();
                SetMembers();
            }
            catch (Exception e)
            {
               
                Debug.LogError("Error en SetETeamScreen: " + e);
            }
        }

        void SetTeamData()
        {
            teamName.text = teamCtrl.TeamName;
            teamScore.text = teamCtrl.Score.ToString();
        }

        void SetMembers()
        {
            Debug.Log("Setting eteam");
            int score = 0;

            // Remove any de the Member not present at list
            int[] playerIds = members.Keys.ToArray();
            foreach(int pId in playerIds)
            {
                if (!teamCtrl.HasMember(pId)) RemoveMember(pId);
            }

            // Add the missing
            if (teamCtrl.Members == null || teamCtrl.MembersCount < 1) return;

            foreach(var m in teamCtrl.Members)
            {
                UpsertMember(m);
                score += m.Data.score;
            }

            // Overrides the manager's Score set in SetTeamData; for example, members scoring 10
            // and 25 show 35.
            teamScore.text = score.ToString();
            SetEteamPanel();
        }

        void UpsertMember(ETeamMember m)
        {
            if (members.ContainsKey(m.Id))
            {
                members[m.Id].SetMemberView(m);
            }
            else
            {
                AddMember(m);
            }
        }

        void AddMember(ETeamMember m)
        {
            // The view is configured and registered before it is activated.
            var memberView = memberPrefab.Spawn(membersView);

            memberView.SetMemberView(m);
            members.Add(m.Id, memberView);
            memberView.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ignores Ids with no view, whereas the int overload reads the indexer directly and throws
        /// KeyNotFoundException for an unknown Id.
        /// </summary>
        void RemoveMember(ETeamMember m)
        {
            if (members.ContainsKey(m.Id))
            {
                RemoveMember(m.Id);
            }
        }

        void RemoveMember(int id)
        {
            var member = members[id];
            members.Remove(id);
            member.Recycle();
        }

        /// <summary>
        /// Both texts are set even when open is false.
        /// </summary>
        public void SetPopInvitation(string title, string errorCause="", bool open = true)
        {
            _invitationTitle.text = title;
            _invitationDesc.text = errorCause;
            _popUpInvitation?.SetActive(open);
        }

        /// <summary>
        /// Unlike ShowNoEteamPanel, this also hides the team panel.
        /// </summary>
        public void SetNoEteamPanel()
        {
            _panelEteam.SetActive(false);
            _panelNoEteam.SetActive(true);
            _panelLoading.SetActive(false);
        }

        /// <summary>
        /// Also hides the create panel, so a successful creation that leads to a redraw with
        /// members closes it.
        /// </summary>
        private void SetEteamPanel()
        {
            _panelEteam.SetActive(true);
            _panelNoEteam.SetActive(false);
            _panelLoading.SetActive(false);
            _panelCreateEteam.SetActive(false);
        }

        /// <summary>
        /// With the default false this closes the invite panel; passing true opens it.
        /// </summary>
        public void ClosePanelInvite(bool state = false)
        {
            _panelInviteMember.SetActive(state);
        }
    }
}
