/*
 * Runs the guest sign-up panel: the player picks an avatar from the container's children and types
 * a name. Start collects each child's "Pic" and "Selected" images and highlights only the first.
 * OnNameType enables OK once the name is longer than one character. OnOkeyButton writes name,
 * avatar id and picture to UserAccount, hides the panel and reports a guest registration to the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GuestLogInManager : MonoBehaviour
{
    public LogInController controller;
    public InputField NameInput;

    public RectTransform itemContainer;
    public Button OkButton;

    private Image[] avatarImages;
    private Image[] selectionImages;

    private int avatarId;

    void Awake()
    {
    }

    void Start()
    {
        int imgLength = itemContainer.childCount;
        avatarImages = new Image[imgLength];
        selectionImages = new Image[imgLength];
        avatarId = 0;
        for (int index=0;index< imgLength;index++)
        {
            // Each child must hold objects named "Pic" and "Selected", or Find returns null and
            // GetComponent throws.
            avatarImages[index] = itemContainer.GetChild(index).Find("Pic").GetComponent<Image>();
            selectionImages[index] = itemContainer.GetChild(index).Find("Selected").GetComponent<Image>();
            if(index!=avatarId)
            {
                selectionImages[index].gameObject.SetActive(false);
            }
        }
        OkButton.interactable = false;
    }

    public void OnOkeyButton()
    {
        // Repeats the input check from OnNameType, since OK could be pressed before any typing.
        if (NameInput.text.Equals(string.Empty)||NameInput.text.Equals(" "))
            return;
        UserAccount.GetInstance().firstName = NameInput.text;
        UserAccount.GetInstance().avatarId = avatarId;
        UserAccount.GetInstance().profilePic = avatarImages[avatarId].sprite;
        this.gameObject.SetActive(false);
        controller.OnRegisterSuccess(null, "guest");
    }

    /// <summary>
    /// The index must match a child position from Start; the old highlight is cleared before
    /// avatarId moves.
    /// </summary>
    public void OnAvatarSelect(int index)
    {
        selectionImages[avatarId].gameObject.SetActive(false);
        selectionImages[index].gameObject.SetActive(true);
        avatarId = index;
    }

    public void OnBackButton()
    {
        this.gameObject.SetActive(false);
    }

    public void OnNameType()
    {
        if (NameInput.text.Equals(string.Empty) || NameInput.text.Equals(" "))
        {
            // A lone space is erased, so a name cannot begin with a space.
            NameInput.text = string.Empty;
            OkButton.interactable = false;
            return;
        }
            

        // Needs at least two characters; one letter leaves OK disabled.
        if (NameInput.text.Length > 1)
        {
            OkButton.interactable = true;
        }
        else
        {
            OkButton.interactable = false;
        }
    }
}
