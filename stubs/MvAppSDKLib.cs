// Stand-in for the main application's video engine (MvAppSDKLib), which is not in the project
// and is not rebuilt: plain empty types, so that telviVel's aliases of them compile.
namespace MvAppSDKLib
{
    public class MvVideoShow
    {
    }

    public class MvSkinMediaProvider
    {
    }

    public class MvSkinAPI
    {
    }
}
