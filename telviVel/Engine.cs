using muRes = telviVel.Properties.Resources;
using mvVS = MvAppSDKLib.MvVideoShow;
using mvMP = MvAppSDKLib.MvSkinMediaProvider;
using mvSAPI = MvAppSDKLib.MvSkinAPI;


namespace telviVel
{
    /// <summary>
    /// TalmedorEventHandler is a handler function prototype for talmedor Engine events.
    /// </summary>
    /// <param name="nState">Engine state after this event</param>
    public delegate void TalmedorEventHandler(ENGINE_STATE nState);



}
