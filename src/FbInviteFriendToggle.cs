/*
 * Holds the toggle, picture and name label of one invite row, plus the friend id it shows. The
 * invite window fills these fields for each friend and reads them back when sending.
 */
using UnityEngine;
using UnityEngine.UI;

public class FbInviteFriendToggle : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField] private Toggle inviteToggle;
    public Toggle InviteToggle { get { return inviteToggle; } }

    [SerializeField] private Image profileImage;
    public Image ProfileImage { get { return profileImage; } }

    [SerializeField] private Text nameText;
    public Text NameText { get { return nameText; } }

    #endregion

    #region Private Variables

    private string id;
    public string Id { get { return id; } set { id = value; } }

    #endregion
}
