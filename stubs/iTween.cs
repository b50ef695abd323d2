// Stand-in for iTween (the iTween tweening library can't be had here): each tween is an iTween
// component on the tweened object. After its delay it reads its start values (and removes any
// running tween of the same kind there), eases towards its target over its time, applies the final
// value, removes itself and sends its OnComplete message.
using UnityEngine;
using System.Collections;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutExpo,
		easeInCirc,
		easeOutCirc,
		easeOutSine,
		easeInOutSine,
		easeOutBack,
		easeInOutBounce,
		spring,
	}

	enum Kind
	{
		MoveTo,
		ScaleTo,
		RotateTo,
		RotateAdd,
		ShakePosition,
	}

	Kind mKind;
	Hashtable mArgs;
	float mTime;
	float mDelay;
	float mElapsed = 0f;
	EaseType mEaseType;
	bool mIsLocal;
	bool mRunning = false;
	Vector3 mFrom;
	Vector3 mTo;
	Vector3[] mPath;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// Keys x, y, z or position; or path (Vector3[]). World position unless isLocal.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	// Keys x, y, z: the local scale.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleTo);
	}

	// Keys x, y, z: Euler angles. World rotation unless isLocal.
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo);
	}

	// Keys x, y, z: angles added to the local rotation.
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateAdd);
	}

	// Keys x, y, z: how far the position shakes; it dies down and returns to the start.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakePosition);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		// Keys are matched in any case.
		Hashtable lowerArgs = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			lowerArgs[((string)entry.Key).ToLowerInvariant()] = entry.Value;
		}

		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = lowerArgs;
		tween.mTime = lowerArgs.Contains("time") ? System.Convert.ToSingle(lowerArgs["time"]) : 1f;
		tween.mDelay = lowerArgs.Contains("delay") ? System.Convert.ToSingle(lowerArgs["delay"]) : 0f;
		tween.mIsLocal = lowerArgs.Contains("islocal") && (bool)lowerArgs["islocal"];
		tween.mEaseType = EaseType.easeOutExpo;

		if (lowerArgs.Contains("easetype"))
		{
			object ease = lowerArgs["easetype"];
			tween.mEaseType = (ease is EaseType) ? (EaseType)ease : (EaseType)System.Enum.Parse(typeof(EaseType), (string)ease, true);
		}
	}

	void Update()
	{
		if (!mRunning)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			Begin();
		}

		mElapsed += Time.deltaTime;

		if (mElapsed >= mTime)
		{
			Finish();
		}
		else
		{
			Apply(mElapsed / mTime);
		}
	}

	// The delay is over: take the start values and the target.
	void Begin()
	{
		mRunning = true;

		iTween[] tweens = GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i] != this && tweens[i].mRunning && tweens[i].mKind == mKind)
			{
				tweens[i].mRunning = false;
				tweens[i].enabled = false;
				Destroy(tweens[i]);
			}
		}

		switch (mKind)
		{
			case Kind.MoveTo:
			case Kind.ShakePosition:
				mFrom = mIsLocal ? transform.localPosition : transform.position;
				break;
			case Kind.ScaleTo:
				mFrom = transform.localScale;
				break;
			case Kind.RotateTo:
				mFrom = mIsLocal ? transform.localEulerAngles : transform.eulerAngles;
				break;
			case Kind.RotateAdd:
				mFrom = transform.localEulerAngles;
				break;
		}

		if (mKind == Kind.MoveTo && mArgs.Contains("path"))
		{
			// The path runs from where the object is through the given nodes.
			Vector3[] nodes = (Vector3[])mArgs["path"];
			mPath = new Vector3[nodes.Length + 1];
			mPath[0] = mFrom;
			System.Array.Copy(nodes, 0, mPath, 1, nodes.Length);
		}
		else if (mKind == Kind.RotateAdd || mKind == Kind.ShakePosition)
		{
			// Amounts: added angles, or the shake's reach.
			mTo = new Vector3(GetFloat("x", 0f), GetFloat("y", 0f), GetFloat("z", 0f));
			if (mKind == Kind.RotateAdd) mTo = mFrom + mTo;
		}
		else
		{
			// Targets: axes not mentioned keep their value.
			Vector3 start = mArgs.Contains("position") ? (Vector3)mArgs["position"] : mFrom;
			mTo = new Vector3(GetFloat("x", start.x), GetFloat("y", start.y), GetFloat("z", start.z));
		}
	}

	float GetFloat(string key, float fallback)
	{
		return mArgs.Contains(key) ? System.Convert.ToSingle(mArgs[key]) : fallback;
	}

	// Shows the tween at this point of its time (0..1).
	void Apply(float percent)
	{
		if (mKind == Kind.ShakePosition)
		{
			float reach = 1f - percent;
			Vector3 offset = new Vector3(Random.Range(-mTo.x, mTo.x) * reach, Random.Range(-mTo.y, mTo.y) * reach, Random.Range(-mTo.z, mTo.z) * reach);
			SetValue(mFrom + offset);
		}
		else if (mPath != null)
		{
			SetValue(PointOnPath(Mathf.Clamp01(Ease(mEaseType, percent))));
		}
		else
		{
			SetValue(mFrom + (mTo - mFrom) * Ease(mEaseType, percent));
		}
	}

	void SetValue(Vector3 value)
	{
		switch (mKind)
		{
			case Kind.MoveTo:
			case Kind.ShakePosition:
				if (mIsLocal) transform.localPosition = value;
				else transform.position = value;
				break;
			case Kind.ScaleTo:
				transform.localScale = value;
				break;
			case Kind.RotateTo:
				if (mIsLocal) transform.localEulerAngles = value;
				else transform.eulerAngles = value;
				break;
			case Kind.RotateAdd:
				transform.localEulerAngles = value;
				break;
		}
	}

	// The final value, then away with the tween and on to its OnComplete.
	void Finish()
	{
		if (mKind == Kind.ShakePosition) SetValue(mFrom);
		else if (mPath != null) SetValue(mPath[mPath.Length - 1]);
		else SetValue(mTo);

		mRunning = false;
		Destroy(this);

		if (mArgs.Contains("oncomplete"))
		{
			GameObject target = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
			target.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	// The point at this fraction of the path's length (straight lines between the nodes).
	Vector3 PointOnPath(float fraction)
	{
		float length = 0f;
		for (int i = 1; i < mPath.Length; ++i)
		{
			length += Vector3.Distance(mPath[i - 1], mPath[i]);
		}

		float distance = fraction * length;
		for (int i = 1; i < mPath.Length; ++i)
		{
			float segment = Vector3.Distance(mPath[i - 1], mPath[i]);
			if (distance <= segment && segment > 0f)
			{
				return mPath[i - 1] + (mPath[i] - mPath[i - 1]) * (distance / segment);
			}
			distance -= segment;
		}
		return mPath[mPath.Length - 1];
	}

	// The eased share (0 at the start, 1 at the end) of the way at this point of the time.
	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutExpo:
				return 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInCirc:
				return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc:
				return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine:
				return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
			case EaseType.easeOutBack:
				{
					const float overshoot = 1.70158f;
					float s = t - 1f;
					return s * s * ((overshoot + 1f) * s + overshoot) + 1f;
				}
			case EaseType.easeInOutBounce:
				if (t < 0.5f) return 0.5f * (1f - BounceOut(1f - 2f * t));
				return 0.5f + 0.5f * BounceOut(2f * t - 1f);
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default:
				return t;
		}
	}

	// A ball dropped and bouncing to rest: 0 at the start, 1 at the end.
	static float BounceOut(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}
