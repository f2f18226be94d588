/*
 * Pause panel under a ViewFace parent. Continue hides the mask and this panel and reactivates the
 * player and its trail; Back loads the Menu scene asynchronously. Both pass their button to
 * MenuFace.MusicManager first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseFace : MonoBehaviour
{
    private ViewFace viewFace;
    private UIButton continueBtn;
    private UIButton backBtn;

    void Start()
    {
        viewFace = transform.parent.GetComponent<ViewFace>();
        continueBtn = transform.Find("continueBtn").GetComponent<UIButton>();
        backBtn = transform.Find("backBtn").GetComponent<UIButton>();
        // EventDelegate looks up the handler by its name string, so renaming either method breaks
        // the binding without a compile error.
        continueBtn.onClick.Add(new EventDelegate(this, "OnContinueClick"));
        backBtn.onClick.Add(new EventDelegate(this, "OnBackClick"));
    }

    private void OnContinueClick()
    {
        MenuFace.MusicManager(continueBtn);
        viewFace.mark.SetActive(false);
        this.gameObject.SetActive(false);
        viewFace.player.SetActive(true);
        viewFace.roleFunction.trail.gameObject.SetActive(true);
    }

    private void OnBackClick()
    {
        MenuFace.MusicManager(backBtn);
        SceneManager.LoadSceneAsync("Menu");
    }
}
