using Dordevel.Common;

namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        Amplitude,
        AdMob_Banner,
        AdMob_Interstitial,
        AdMob_Rewarded,
        Unity,
        Dordevel_Token,
        Adcolony_app_id,
        Adcolony_interstitial,
        Adcolony_rewarded,
        Vungle_app_id,
        Vungle_interstitial,
        Vungle_rewarded,
        Facebook_banner,
        Facebook_interstitial,
        Chartboost_app_id,
        Chartboost_app_secret,
        App_version,
        Queue_interstitial,
        Queue_banner,
        Queue_rewarded,
        Tapjoy_app_id,
        Tapjoy_rewarded_id,
        Ironsource_appkey,
        Appnext_interstitial_id,
        Appnext_rewarded_id,
        Queue_rewarded_for_fill,
        Queue_interstitial_for_fill,
        Queue_banner_for_fill,
        Queue_native,
        AdMob_Native,
    }
}
