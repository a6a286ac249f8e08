/*
 * Classifies a swipe vector by its angle into one of eight or four compass directions, or returns
 * Invalid when the angle falls too far from every direction's centre.
 */
using UnityEngine;

public class GesturesHelper
{
	public enum SwipeDirection
	{
		Invalid = -1,
		Right,
		UpRight,
		Up,
		UpLeft,
		Left,
		DownLeft,
		Down,
		DownRight,
	}
	
	public static SwipeDirection GetSwipeDirection( Vector2 direction,
	                                    float threshold, 
	                                    int directionCount )
	{    
		// With 4 directions each sector spans ±45° and only the even indices are tried (Right, Up,
		// Left, Down); any other count uses eight sectors of ±22.5°.
		float halfStayThreshold = ( directionCount == 4 ) ? 45f : 22.5f;
		int deltaIndex = ( directionCount == 4 ) ? 2 : 1;
		
		// threshold sets the accepted band: with 4 directions and 0.5 it is ±22.5°, so (1, 0.3) at
		// about 17° is Right and (1, 0.6) at about 31° is Invalid. A threshold of 0 leaves only a
		// tiny band.
		float minStayAngle = Mathf.Max( Mathf.Clamp01( threshold ) * halfStayThreshold, 0.0001f );
		float currentAngle = NormalizeAngle360( Mathf.Rad2Deg *
		                                       Mathf.Atan2( direction.y, direction.x ) );
		
		// Angles just below 360 become negative so that they match Right at 0.
		if( currentAngle >= 360f - halfStayThreshold ) 
			currentAngle -= 360f;
		
		for( int i = 0; i < 8; i += deltaIndex )
		{
			float baseAngle = 45f * i;
			
			if( currentAngle <= baseAngle + halfStayThreshold )
			{
				float minAngle = baseAngle - minStayAngle;
				float maxAngle = baseAngle + minStayAngle;
				
				if( currentAngle >= minAngle && currentAngle <= maxAngle )
					return (SwipeDirection) i;
				
				break;
			}
		}
		return SwipeDirection.Invalid;
	}
	
	public static float SignedAngle( Vector2 from, Vector2 to )
	{
		// Returns radians, positive counterclockwise, from the 2D cross and dot products.
		float cross = from.x * to.y - from.y * to.x;
		return Mathf.Atan2( cross, Vector2.Dot( from, to ) );
	}
	
	// Normalize angle between [0,360]
	public static float NormalizeAngle360( float angle )
	{
		angle %= 360f;
		// C# keeps the sign of the dividend, so -30 stays -30 after the modulo and this step makes
		// it 330.
		if( angle < 0f ) angle += 360f;
		return angle;
	}
}
