/*
 * Counts blur requests. Each EnabledBlur call turns the effect on, and it goes off only after as
 * many DisableBlur calls, so two enables followed by one disable keep it on.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(BlurOptimized))]
public class WK_BlurController : MonoBehaviour 
{
	private BlurOptimized blurEffect;
	private int blurStack;
		
	private void Awake()
	{
		blurEffect = GetComponent<BlurOptimized>();
	}
	
	public void EnabledBlur()
	{
		blurStack++;
		
		blurEffect.enabled = true;
	}
	
	public void DisableBlur()
	{
		blurStack--;
		
		if(blurStack <= 0)
		{
			// Extra disables are clamped so that the count never goes below zero.
			blurStack = 0;
			blurEffect.enabled = false;
		}
	}
}
