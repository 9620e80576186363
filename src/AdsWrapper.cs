/*
 * Offers static banner calls and a static bool event, so callers reach ads without holding an
 * instance.
 */
using UnityEngine;
using System;

public class AdsWrapper : MonoBehaviour
{
	public static event Action<bool>		EventAdViewDidChanged;
	
	public static void	CreateBanner(bool bBannerOnBottom)
	{
																								
	}
	public static void DestroyBanner()
	{	
																							
	}
	
	public static void	FireHideShowEvents()
	{
																								
	}
}
