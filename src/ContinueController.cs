/*
 * Shows a continue prompt. OnEnable scales the panel up from zero and fades in the background.
 * Close scales it down and fades out, and FinishClose deactivates it once the scale tween ends.
 * Continue loads the MainGame scene, NoContinue loads CustomizationScreen, and CloseContinue only
 * closes the prompt.
 */
using UnityEngine;

public class ContinueController : MonoBehaviour
{
    public GameObject mMoveGroup;
    public GameObject mBackground;
    
    // Use this for initialization
    void Start()
    {
        
    }
    void OnEnable()
    {
        AudioManager.GetInstance().PlaySE("MenuOpen");
        //fade in
        mMoveGroup.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        // Scaling starts from zero x and y on every open, so the pop-in replays each time; z stays
        // at 1 throughout.
        iTween.ScaleTo(mMoveGroup, iTween.Hash("x", 1.0, "y", 1.0, "time", 0.5, "isLocal", true));

        TweenColor tc = mBackground.GetComponent<TweenColor>();
        if (tc == null)
        {
            tc = mBackground.AddComponent<TweenColor>();
        }
        tc.duration = 0.5f;

        Color c = Color.white;
        c.a = 0.001f; //dont want to use 0 because i want colliders to turn off
        tc.from = c;
        c.a = 0.5f;
        tc.to = c;
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
        tc.enabled = true;
        tc.Reset();
    }
    void Close()
    {
        TweenColor tc = mBackground.GetComponent<TweenColor>();
        if (tc == null)
        {
            tc = mBackground.AddComponent<TweenColor>();
        }
        tc.duration = 0.5f;
        Color c = Color.white;
        c.a = 0.5f;
        tc.from = c;
        c.a = 0.001f; //dont want to use 0 because i want colliders to turn off
        tc.to = c;
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
        tc.enabled = true;
        tc.Reset();

        // Deactivation waits for the shrink to finish, through the FinishClose callback named on
        // this object.
        iTween.ScaleTo(mMoveGroup, iTween.Hash("x", 0.0, "y", 0.0, "time", 0.5, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose"));
        AudioManager.GetInstance().PlaySE("MenuClose");
    }
    public void FinishClose()
    {
        gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public void CloseContinue()
    {
        Close();
    }
    public void NoContinue()
    {
        Application.LoadLevel( "CustomizationScreen" );
    }
    public void Continue()
    {
        Application.LoadLevel( "MainGame" );
    }
}
