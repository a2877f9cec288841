/*
 * Base for reward popups; finishing the animation destroys the popup object.
 */
using UnityEngine;

public class PlayerReward : MonoBehaviour 
{
	protected virtual void Start () 
	{

	}

	protected virtual void OnCompleteAnimation()
	{
		if (gameObject != null) {
			NGUITools.Destroy(gameObject);
		}
	}

}
