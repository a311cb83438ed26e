/*
 * Prop module that sends the player to the app's store page to leave a rating, until a stored flag
 * says this was done. launch resets the timer and calls callReview, which checks the ppref_review
 * PlayerPrefs flag. When a prompt is due, callReview opens the store page outside the editor and
 * sets a one-second timer. check holds the module until that timer runs out, and endProcess then
 * stores the flag so later launches skip the prompt.
 */
using UnityEngine;
public class PropReviewPopup : PropModule
{
    // ----------------------------------------------------------------------
    public override string getSummary()
    // ----------------------------------------------------------------------
    {
        return "appeller l'écran de review";
    }
    // ----------------------------------------------------------------------
    // update timer before calling review
    protected float timer = 0f;
    protected string ppref_review = "homo_ppref_review";
    // ----------------------------------------------------------------------
    protected override void launch()
    {
        base.launch();
        this.timer = 0f;
        this.callReview();
    }
    // ----------------------------------------------------------------------
    protected void callReview()
    // ----------------------------------------------------------------------
    {
        // A missing key or a value of 0 means the player has not been asked yet; endProcess writes
        // 1.
        bool askingForReview = PlayerPrefs.GetInt(this.ppref_review, 0) == 0;
        // In the editor the flag is ignored, so the delay always runs there, but no page is
        // opened.
        if (Application.isEditor == true)
        {
            Debug.LogWarning("reseting need review bool playerpref to trues");
            askingForReview = true;
        }
        if (askingForReview == true)
        {
            // check counts this one-second wait down, so the module's flow continues about a
            // second after the page opens. When no prompt is due, the timer stays 0 and check
            // passes at once.
            this.timer = 1f;
            if (Application.isEditor == false)
            {
                Debug.Log("review|android|using url");
                Application.OpenURL("market://details?id=" + HomoSdkBase.appPackageName);
            }
        }
        else
        {
            Debug.Log("review|already asked for review");
        }

    }
    // ----------------------------------------------------------------------
    public static void processAndroid()
    // ----------------------------------------------------------------------
    {
        Debug.Log("review|android|using url");
        Application.OpenURL("market://details?id=" + HomoSdkBase.appPackageName);
    }
    // ----------------------------------------------------------------------
    public static void processIos()
    // ----------------------------------------------------------------------
    {
        Debug.Log("review|request the review window.");
    }
    protected void processIosRequest()
    {

    }
    // ----------------------------------------------------------------------
    public static void processIosUrl()
    // ----------------------------------------------------------------------
    {
        Debug.Log("review|ios|using url");
        Application.OpenURL("itms-apps://itunes.apple.com/app/id" + HomoSdkBase.appAppleId);
    }
    // ----------------------------------------------------------------------
    protected override bool check()
    {

        /* check on timer, before giving the hand :*/
        if (this.timer > 0)
        {
            // Counts down with GameTime. With a timer of 1 and frames of 0.25 seconds, check fails
            // four times, leaving 0.75, 0.5, 0.25 and 0, and the fifth call passes.
            this.timer -= GameTime.deltaTime;
            return false;
        }
        return true;
    }
    // ----------------------------------------------------------------------
    protected override void endProcess()
    {
        base.endProcess();
        // Written after the base end step, so even an editor run marks the prompt as done, and
        // builds skip the prompt on later launches.
        PlayerPrefs.SetInt(this.ppref_review, 1);
    }
    //////////////////////
    #region USER OPTIONS
    //////////////////////
    [ContextMenu("market")]
    protected void menu_launch()
    {
        this.callReview();
    }
    #endregion USER OPTIONS
}
