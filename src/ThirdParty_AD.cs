/*
 * Drives the ads: Start launches Heyzap, loads and shows a bottom banner through Google Mobile
 * Ads, and registers a listener that grants the reward named by Global.ADType when an incentivized
 * ad completes. InterstitialShow shows an interstitial only once every few calls, counting with
 * ShowADCount against ShowAD. RewardShow sets Global.nShowRewardAD, which makes the next
 * interstitial request be skipped.
 */
using System;
using UnityEngine;
using Assets.Scripts;
using GoogleMobileAds.Api;
using Heyzap;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ThirdParty_AD : MonoBehaviour
{
	public static int ShowAD = 0;
	public static int ShowADCount;

	private BannerView bannerView;
	
	string android_banner_id = "YOUR_ADMOB_ANDROID_BANNER_ID";
	string ios_banner_id = "YOUR_ADMOB_IOS_BANNER_ID";

	public static long nLastShowAD;

	private void Start()
	{

		Init();
	}

	private void Init()
	{

		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

		RequestBannerAd();
		ShowAD = 3;
		HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
			
           if (adState.Equals("incentivized_result_complete")) 
           {
				UIManager.uiManager.RewardType(Global.ADType);
           }

           if (adState.Equals("incentivized_result_incomplete")) 
           {

           }
       };

		// Set the listener for any events related to incentivized ads
		HZIncentivizedAd.SetDisplayListener(listener);
		HZIncentivizedAd.Fetch();
	}
	
	public void RequestBannerAd()
	{
		string adUnitId = string.Empty;
		adUnitId = android_banner_id;
		
		// Scales an 80-pixel strip of a 1280x720 layout to the screen, then converts pixels to
		// 160-dpi units; a 2560x1440 screen at 320 dpi gives 1280 by 80.
		float cofH = ((float)Screen.height / 720f);
		float height = (80.0f * cofH) * 160.0f / Screen.dpi;
		float cofW = ((float)Screen.width / 1280f);
		float width = (1280.0f * cofW) * 160.0f / Screen.dpi;
		bannerView = new BannerView(adUnitId, new AdSize((int)width, (int)height), AdPosition.Bottom);

		this.bannerView.OnAdLoaded += this.HandleAdLoaded;
		this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.OnAdOpening += this.HandleAdOpened;
		this.bannerView.OnAdClosed += this.HandleAdClosed;
		this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
		AdRequest request = new AdRequest.Builder().Build();
      
		this.bannerView.LoadAd(request);
		ShowBanner();
	}

	public void InterstitialShow()
	{
		if (GameEngine.bReservAD)
		{
			RewardShow();
		}
		else
		{
			if (!Global.nShowRewardAD)
			{
				if (HZInterstitialAd.IsAvailable())
				{
					// Shows only when the count reaches ShowAD, then starts over with a new
					// threshold of 3, 4 or 5, since the integer Random.Range excludes its upper
					// bound.
					if (ShowAD == ShowADCount)
					{
						HZInterstitialAd.Show();
						ShowADCount = 0;
						ShowAD = UnityEngine.Random.Range(3, 6);
					}
					else
					{
						ShowADCount++;
					}
				}
			}
			else
			{
				Global.nShowRewardAD = false;
			}
		}
	}

	public void RewardShow()
	{
		// Makes the next InterstitialShow call skip its turn and clear this flag.
		Global.nShowRewardAD = true;
		GameEngine.bReservAD = false;
      	HZIncentivizedAd.Show();
      	HZIncentivizedAd.Fetch();
	}
	
	public void ShowBanner()
	{
		this.bannerView.Show();
	}

	public void HideBanner()
	{
		this.bannerView.Hide();
	}

	public void HandleAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
}
