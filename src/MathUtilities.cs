/*
 * Draws a random float in a range while steering draws away from a band around zero.
 */
using UnityEngine;

public class MathUtilities {
	public MathUtilities ()
	{
	}
	
	public static float GetRandomExclusive(float lowerBound, float upperBound, float lowerExclude, float upperExclude) {
		float result = UnityEngine.Random.Range(lowerBound, upperBound);
		
		// A draw in (0, upperExclude) is shifted up into [upperExclude, upperBound]: with bounds
		// -10..10 and exclusion -2..2, a draw of 1 adds Range(1, 9), giving 2..10; the negative
		// side mirrors this.
		if (result < upperExclude && result > 0) {
			result += UnityEngine.Random.Range(upperExclude - result, upperBound - result);
		} else if (result > lowerExclude && result < 0) {
			result += UnityEngine.Random.Range(lowerBound - result, lowerExclude - result);
		}
		
		return result;
	}
}
