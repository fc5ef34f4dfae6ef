/*
 * Keeps a local roster of the player's eTeam in step with a networked team service, and drives the
 * eTeam UI. Awake looks up the service component and the MessagesManager, then subscribes to the
 * ETeamService.Instance events. Those events, together with the CreateEteam callback, feed
 * UpdateETeam, which replaces the whole roster, and UpdateETeamMember, which adds or updates one
 * member. Members are held in a dictionary keyed by playerId, and each change is announced through
 * the public Action fields so that views can react. Invitations go through MessagesManager, and
 * their result is shown in a popup on the view.
 */
using NorviRen.FollowDORLATRA.Mensajeria;

using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine.UI;
using UnityEngine;

namespace ETeam
{
    class ETeamManager : MonoBehaviour
    {
        /// <summary>
        /// This field can be set in the Inspector, but Awake overwrites it with the component found
        /// on the same GameObject, so the refresh and create calls use that lookup.
        /// </summary>
        [SerializeField]
        Networking.Services.IETeamService eTeamService;
        [SerializeField]
        ETeamView _viewController;

        /// <summary>
        /// The roster is keyed by playerId, so a repeated id is skipped or merged instead of being
        /// stored twice.
        /// </summary>
        Dictionary<int, ETeamMember> members = new Dictionary<int, ETeamMember>();

        MessagesManager _messagesManager;

        public Action onUpdateETeam;
        public Action onUpdateETeamMessages;
        public Action<ETeamMember> onMemberUpdate;
        public Action<ETeamMember> onMemberAdd;
        public Action<ETeamMember> onMemberRemove;

        public Action onInviteNewMember;
        public Action onNoEteam;


        /// <summary>
        /// Builds a new array on every read, so callers get a snapshot that later additions or
        /// removals do not change.
        /// </summary>
        public ETeamMember[] Members { get => members.Values.ToArray(); }
        public int MembersCount { get => members.Count; }
        /// <summary>
        /// UpdateETeam sets this to true after a full roster load, and nothing here sets it back to
        /// false.
        /// </summary>
        public bool membersGenerated = false;
        public string TeamName { get; private set; }
        public int Score { get; private set; }


        /// <summary>
        /// Only the success path of CreateNewEteam writes this, after UpdateETeam has rebuilt the
        /// roster.
        /// </summary>
        ETeamData _currentETeam;


        private int EteamId { get; set; }


        #region eTeam Managment methods
        public void RefreshTeamData()
        {
            eTeamService.RefreshEteamData();
        }

        public void RefreshMember( int id)
        {
            eTeamService.RefreshMemberData(id);
        }

        public void InviteNewMember(string toEmail)
        {
            int userId = GameManager.Instance.User.id;

            // The callback reads the first element of the reply. Its success field chooses between
            // the confirmation popup and an error popup that shows the server's message text.
            _messagesManager.SendInvitation(toEmail, (o) => 
            {
                var successAnwser = o[0].GetField("success").ToString();

                // Boolean.Parse accepts only true or false text, in any case; any other value
                // throws FormatException inside the callback.
                if (Boolean.Parse(successAnwser))
                {
                    var headerConfirm = "La invitación ha sido enviada con éxito!.";
                    var bodyConfirm = "Pronto el usuario " + toEmail + " recibirá la invitación.";

                    _viewController.SetPopInvitation(headerConfirm, bodyConfirm, true);
                }
                else
                {
                    var headerError = "Lo sentimos, la invitacion no pudo enviarse.";
                    var bodyError = o[0].GetField("message").ToString();

                    _viewController.SetPopInvitation(headerError, bodyError, true);
                }
            });
        }

        public void CreateNewEteam(string eTeamName)
        {
            int userId = GameManager.Instance.User.id;
            eTeamService.CreateEteam(userId, eTeamName, (o) => 
            {
                var successAnwser = o[0].GetField("success").ToString();

                if (Boolean.Parse(successAnwser))
                {
                    var eTeamData = o[0].GetField("eteam").ToString();

                    // The eteam field is turned back into a JSON string and then parsed into
                    // ETeamData with Newtonsoft.
                    ETeamData data = Newtonsoft.Json.JsonConvert.DeserializeObject<ETeamData>(eTeamData);

                    UpdateETeam(data);
                    _currentETeam = data;

                }
                else
                {
                    Debug.LogWarning("ETEAM NO CREADO-->> " + o);
                }
            });
        }
        #endregion

        [Space(20), Header("UI Mochila -ETeam")]
        [SerializeField] Image eTeamFillImg;
        [SerializeField] Text eTeamTextAmount;
        #region Unity Soup
        private void Awake()
        {
            eTeamService = GetComponent<Networking.Services.IETeamService>();

            _messagesManager = FindObjectOfType<MessagesManager>();

            // These subscriptions route every team-level and member-level update raised by the
            // singleton into this manager.
            ETeamService.Instance.NoEteam += SetNoEteam;
            ETeamService.Instance.OnUpdateETeam += UpdateETeam;
            ETeamService.Instance.OnUpdateETeamMember += UpdateETeamMember;
        }

        /// <summary>
        /// The bool from the event is ignored, so every call shows the no-eTeam panel and raises
        /// onNoEteam.
        /// </summary>
        private void SetNoEteam(bool state)
        {
            _viewController.SetNoEteamPanel();
            onNoEteam?.Invoke();
        }
        #endregion

//-------------------Members Methods-------------------//       
        public bool HasMember(int id)
        {
            return members.ContainsKey(id);
        }

        public ETeamMember GetMember(int id)
        {
            // An unknown id logs a warning and returns null, so callers must check for null or
            // call HasMember first.
            if (members.ContainsKey(id))
            {
                return members[id];
            }
            else
            {
                Debug.LogWarning("Se intento buscar al miembro <" + id + "> inexistente en el eTeam");
                return null;
            }
        }

        /// <summary>
        /// A duplicate playerId is logged and not added again, so onMemberAdd fires once per new
        /// id.
        /// </summary>
        void AddMember(ETeamMemberData member)
        {
            if (!members.ContainsKey(member.playerId))
            {
                ETeamMember newMember = new ETeamMember(member);
                members.Add(member.playerId, newMember);
                onMemberAdd?.Invoke(newMember);
            }
            else Debug.LogWarning("Se intento agregar al miembro <" + member.playerId + "> ya existente en el eTeam");
        }

        /// <summary>
        /// An existing member is updated in place, keeping the same ETeamMember object that views
        /// may hold, and onMemberUpdate is raised. An unknown id falls through to AddMember, which
        /// raises onMemberAdd.
        /// </summary>
        private void UpdateETeamMember(ETeamMemberData member)
        {
            if (members.ContainsKey(member.playerId))
            {
                ETeamMember targetMember = members[member.playerId];
                targetMember.SetData(member);
                onMemberUpdate?.Invoke(targetMember);
            }
            else AddMember(member);
        }

        /// <summary>
        /// Only the playerId of the passed data is used for the lookup.
        /// </summary>
        public void RemoveMember(ETeamMemberData member)
        {
            if (members.ContainsKey(member.playerId))
            {
                ETeamMember targetMember = members[member.playerId];
                members.Remove(member.playerId);

                onMemberRemove?.Invoke(targetMember);
            }else Debug.LogWarning("Se intento eliminar al miembro <" + member.playerId + "> inexistente en el eTeam");
        }

        /// <summary>
        /// Replaces the roster completely: the dictionary is cleared and rebuilt from new
        /// ETeamMember objects. No per-member add or remove events fire; only onUpdateETeam is
        /// raised at the end.
        /// </summary>
        private void UpdateETeam(ETeamData teamData)
        {
            TeamName = teamData.name;
            members.Clear();
            eTeamFillImg.fillAmount = 0;

            int userId = GameManager.Instance.User.id;

            foreach (var member in teamData.membersData)
            {
                // If a playerId repeats in the payload, the first entry is kept and the rest are
                // skipped.
                if (members.ContainsKey(member.playerId))
                {
                    continue; 
                }

                members.Add(member.playerId, new ETeamMember(member));

                // The fill grows by 0.1 per distinct member. For example, four members give 0.4,
                // and ten members fill the bar.
                eTeamFillImg.fillAmount += .1f;
            }

            membersGenerated = true;
            // The label counts the de-duplicated dictionary, not the raw length of the payload.
            eTeamTextAmount.text = members.Count().ToString();


            onUpdateETeam?.Invoke();
        }

    }
}
