/*
 * Builds a boss portrait from the current enemy's texture name and plays an entrance sequence when
 * enabled. The head sprite and three prop sprites get their frames from one atlas prefab, old
 * tweens are removed, and each piece is placed away from its target. The pieces then animate
 * through a chain of iTween callbacks. The portrait slides in first, then each prop moves into
 * place, and the first two props also shake a group. Once a prop has settled, BossTween gives it
 * an idle ping-pong bob and sway.
 */
using UnityEngine;

public class BossEncounterController : MonoBehaviour {

    //Portrait prop positioning
    private const float kProp0TargetPosition = 110.0f;
    /// <summary>
    /// The y positions where the entrance moves end. Props start 70, 55 and 140 units away from
    /// these targets.
    /// </summary>
    private const float kProp1TargetPosition = -395.0f;
    private const float kProp2TargetPosition = 60.0f;
    //-end constants

    //Boss prop animation parameters
    private const float kYBossPositionOffset = 5.0f;
    /// <summary>
    /// BossTween adds up to 10 degrees either way to each prop's z rotation.
    /// </summary>
    private const float kBossRotationOffset = 10.0f;
    //-end constants

    public GameObject mBossSprite;
    public GameObject mBossProp0;
    public GameObject mBossProp1;
    public GameObject mBossProp2;

    /// <summary>
    /// Runs on every enable, so the sprites are rebuilt and the entrance is replayed each time.
    /// </summary>
    public void OnEnable()
    {
        //Setup the sprite frames from our reference

		string bossName = Enemy.GetInstance().mEnemyData.mTextureName;
        // For a texture name X, the head is XHead, the first two props use XPart1, the third uses
        // XPart2, and all come from the prefab Resources/Xa.
        string bossHeadTextureName = bossName + "Head";
        string bossPropTextureName = bossName + "Part1";
        string atlasName = bossName + "a";
        
        GameObject atlasRef = Resources.Load( atlasName ) as GameObject;
        
        // The loaded prefab must carry a UIAtlas, and all four sprites share it.
        mBossSprite.GetComponent<UISprite>().atlas = atlasRef.GetComponent<UIAtlas>();
        mBossSprite.GetComponent<UISprite>().spriteName = bossHeadTextureName;
        
        //Hook up props
        DestroyImmediate(mBossSprite.GetComponent<TweenPosition>());
        // Removes tweens left by a previous enable right away, so each prop doesn't stack an extra
        // idle motion every time the object is shown again.
        DestroyImmediate(mBossProp0.GetComponent<TweenPosition>());
        DestroyImmediate(mBossProp0.GetComponent<TweenRotation>());
        DestroyImmediate(mBossProp1.GetComponent<TweenPosition>());
        DestroyImmediate(mBossProp1.GetComponent<TweenRotation>());
        DestroyImmediate(mBossProp2.GetComponent<TweenPosition>());
        DestroyImmediate(mBossProp2.GetComponent<TweenRotation>());
        
        TweenPosition tweenPosRef = mBossSprite.GetComponent<TweenPosition>();
        // The head bobs in ping-pong between y 11 and y 9.
        tweenPosRef = mBossSprite.AddComponent<TweenPosition>();
        tweenPosRef.from = new Vector3(0, 11, 11);
        tweenPosRef.to = new Vector3(0, 9, 11);
        tweenPosRef.style = UITweener.Style.PingPong;
        
        
        mBossProp0.GetComponent<UISprite>().atlas = atlasRef.GetComponent<UIAtlas>();
        mBossProp1.GetComponent<UISprite>().atlas = atlasRef.GetComponent<UIAtlas>();
        mBossProp2.GetComponent<UISprite>().atlas = atlasRef.GetComponent<UIAtlas>();
        
        mBossProp0.GetComponent<UISprite>().spriteName = bossPropTextureName;
        // Resizes the sprite to its frame's native size.
        mBossProp0.GetComponent<UISprite>().MakePixelPerfect();

        mBossProp1.GetComponent<UISprite>().spriteName = bossPropTextureName;
        mBossProp1.GetComponent<UISprite>().MakePixelPerfect();

        bossPropTextureName = bossName + "Part2";
        mBossProp2.GetComponent<UISprite>().spriteName = bossPropTextureName;
        mBossProp2.GetComponent<UISprite>().MakePixelPerfect();
        
        
        //Set up our animation and start it
        mBossSprite.transform.localPosition = new Vector3(170, 11, 11);
        
        Vector3 tempPosition = mBossProp0.transform.localPosition;
        // Each prop starts away from its target so that the later MoveTo calls slide it into
        // place.
        tempPosition.y = 180f;	
        mBossProp0.transform.localPosition = tempPosition;

        tempPosition = mBossProp1.transform.localPosition;
        tempPosition.y = -450f;	
        mBossProp1.transform.localPosition = tempPosition;

        tempPosition = mBossProp2.transform.localPosition;
        tempPosition.y = 200f;	
        mBossProp2.transform.localPosition = tempPosition;


        // Starts the chain PlayPortraitMove, PlayProp0, PlayProp1, PlayProp2,
        // FinishBossAnimations, where each step names the next in an OnComplete callback.
        PlayPortraitMove();
    }
    
    
    private void PlayPortraitMove()
    {
        // iTween calls the OnComplete method by name on OnCompleteTarget, so renaming any step
        // method breaks the chain without an error.
        iTween.MoveTo( mBossSprite, iTween.Hash( "x", 0f, "time", 0.5f, "isLocal", true, "OnComplete", "PlayProp0", "OnCompleteTarget", gameObject ) );
        return;
    }
    
    private void PlayProp0()
    {
        iTween.MoveTo(mBossProp0, iTween.Hash("y", kProp0TargetPosition, "time", .4f, "isLocal", true));
        // The shake, not the move, triggers the next step. It starts 0.2 s in and lasts 0.4 s, so
        // PlayProp1 runs about 0.6 s later. It needs an object named ShakeGroup in the scene.
        iTween.ShakePosition(GameObject.Find("ShakeGroup"), iTween.Hash("x", 0.2f, "y", 0.2f, "delay", 0.2f, "time", .4f, "OnComplete", "PlayProp1", "OnCompleteTarget", gameObject)); 
    }
    
    private void PlayProp1()
    {
        // The idle bob starts only after the prop's drop, so its from value is the settled
        // position.
        BossTween(0);
        iTween.MoveTo(mBossProp1, iTween.Hash("y", kProp1TargetPosition, "time", .4f, "isLocal", true));
        iTween.ShakePosition(GameObject.Find("ShakeGroup"), iTween.Hash("x", 0.2f, "y", 0.2f, "delay", 0.2f, "time", .4f, "OnComplete", "PlayProp2", "OnCompleteTarget", gameObject)); 
    }
    
    private void PlayProp2()
    {
        BossTween(1);
        // The last prop has no shake, so the move's own completion ends the chain.
        iTween.MoveTo(mBossProp2, iTween.Hash("y", kProp2TargetPosition, "time", .4f, "isLocal", true, "OnComplete", "FinishBossAnimations", "OnCompleteTarget", gameObject));
    }
    
    private void FinishBossAnimations()
    {
        BossTween(2);
    }
    
    /// <summary>
    /// Adds a ping-pong position tween toward a random y within 5 units of the current spot, and a
    /// rotation tween toward a random z within 10 degrees. Any index other than 0 or 1 selects prop
    /// 2.
    /// </summary>
    private void BossTween(int inPropIndex)
    {
        TweenPosition tPos = null;
        TweenRotation tRot = null;
        Vector3 vectorRef = Vector3.zero;
        
        GameObject targetProp = null;
        if(inPropIndex == 0)
        {
            targetProp = mBossProp0;
        }
        else if(inPropIndex == 1)
        {
            targetProp = mBossProp1;
        }
        else
        {
            targetProp = mBossProp2;
        }
        
        tPos = targetProp.AddComponent<TweenPosition>();
        tPos.from = targetProp.transform.localPosition;
        tPos.style = UITweener.Style.PingPong;
        vectorRef = targetProp.transform.localPosition;
        vectorRef.y += Random.Range(-kYBossPositionOffset, kYBossPositionOffset);
        tPos.to = vectorRef;
        
        tRot = targetProp.AddComponent<TweenRotation>();
        tRot.from = targetProp.transform.localEulerAngles;
        tRot.to = new Vector3(0, 0, tRot.from.z + Random.Range(-kBossRotationOffset, kBossRotationOffset));
        tRot.style = UITweener.Style.PingPong;
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
