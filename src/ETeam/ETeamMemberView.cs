/*
 * Fills one member row's UI from an ETeamMember's data in a single pass when SetMemberView is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ETeam
{
    public class ETeamMemberView : MonoBehaviour
    {
        ETeamMember member;

        [SerializeField]
        Image profileImg;
        [SerializeField]
        Text userName;
        [SerializeField]
        Text score;
        [SerializeField]
        Text level;
        [SerializeField]
        Text messagesCount;

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void SetMemberView(ETeamMember member)
        {
            this.member = member;
            UpdateView(member.Data);
        }

        private void UpdateView(ETeamMemberData data)
        {
            // When the member has no data, its GameObject is handed to Recycle and the fields are
            // not filled.
            if(data == null)
            {
                gameObject.Recycle();
                return;
            }

            Debug.Log("Member " + data.nickname + " updated: " + data);

            userName.text = data.nickname;
            score.text = data.score.ToString();
            level.text = data.level.ToString();
            // The profile picture is stored as a string in imagenPerfil and turned into a Sprite
            // by StringTransformer.
            profileImg.sprite = StringTransformer.StringToSprite(data.imagenPerfil);

        }
    }
}
