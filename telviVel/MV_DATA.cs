/*
 * Enumerations and delegate types shared across the program: dialog tab selectors,
 * thumbnail-manager, preview and engine states, seek modes, option values and reasons a media file
 * is rejected. It holds no logic, so each value means only what the code that switches on it makes
 * of it.
 */
namespace telviVel
{
    public enum PHOTO_DIALOG_TAB
    {
        PREVIEW,
        MAGICSPOT,
        CAPTION
    };

    public enum VIDEO_DIALOG_TAB
    {
        PREVIEW,
        MAGICMOMENT,
        CAPTION
    };

    public enum PERSONAL_SETTING_TAB
    {
        TAB_DURATION,
        TAB_TITLE,
        TAB_CREDITS,
        TAB_WATERMARK,
        TAB_SETTINGS,
        TAB_VOICEOVER,
        TAB_TEMP
    };


    /// <summary>
    /// Two kinds of work, thumbnails and info, each have a running and a pausing state; IDLE means
    /// neither is active.
    /// </summary>
    public enum ThumbManagerState
    {
        IDLE,
        THUMB_RUNNING,
        THUMB_PAUSING,
        INFO_RUNNING,
        INFO_PAUSING
    }

    /// <summary>
    /// Takes no arguments, so a listener must read any state it needs elsewhere.
    /// </summary>
    public delegate void TMEventHandler();

    /// <summary>
    /// Each TYPE_ member equals the number in its name, so TYPE_THREE is 3; DEFAULT is 0.
    /// </summary>
    public enum MIN_DURATION_PER_PIC
    {
        DEFAULT = 0,

        TYPE_ONE = 1,
        TYPE_TWO = 2,
        TYPE_THREE = 3,
        TYPE_FOUR = 4,
        TYPE_FIVE = 5,
        TYPE_SIX = 6,
        TYPE_SEVEN = 7,
        TYPE_EIGHT = 8,
        TYPE_NINE = 9,
        TYPE_TEN = 10,
    }

    public enum SEEK_TO_TYPE
    {
        BY_FRAME,
        BY_SECOND,
        BY_SNAPSHOT,
        BY_EXTREME
    };

    public enum MV_PREVIEW_STATE
    {
        NULL = 0,	//there is no timeline
        PLAYING = 1,	//playing the timeline
        PAUSED = 2,	//playback is paused
        STOPPED = 3	//playback is stopped
    };

    public enum ENGINE_STATE
    {
        IDLE = 0,	//the engine has no work
        BUSY = 1,	//the engine is working
        PAUSED = 2,	//the work is paused
        STOPPED = 3	//the work has ended
    };

    /// <summary>
    /// Non-zero values are distinct powers of two, so each one sets a single bit.
    /// </summary>
    public enum FAMILY_TYPE
    {
        UNDEFINED = 0,
        REVEAL_BASIC = 1,
        REVEAL_DEFAULT = 2,
        REVEAL_PLUS = 4
    }

    /// <summary>
    /// The two skip values occupy separate bits, so OR-ing them gives 3.
    /// </summary>
    public enum SKIP_MAKE_CHECK
    {
        SKIP_NONE = 0,
        SKIP_VIS_ANALYSED = 1,
        SKIP_AUD_ANALYSED = 2
    };

    public enum UITHEME_TYPE
    {
        UNDEFINED = 0,
        ANCHORVALE = 1,
        NETBOOK = 2,
        ANDERSON_BASIC = 4
    };

    public enum MV_HELP_DOC_TYPE
	{
        WELCOME,
		MAGICMOMENTS,
		VIDEO_CAPTION,
		MAGICSPOT,
		PICTURE_CAPTION,
		BURN_TO_DVD,
		SAVE_AS_HD,
		BRIDANEX,
		DURATION_TAB,
		SETTINGS_TAB,
		TITLE_CREDITS,
		VOICE_OVER_TAB,
		WATERMARK
	};

    /// <summary>
    /// Only FILE_MISSING is given a value; the rest count up from it, ending with FILE_UNSUP_OTHERS
    /// at 7.
    /// </summary>
    public enum BADFILE_MODE
    {
        FILE_MISSING = 0,
        FILE_UNSUP_AC3,
        FILE_UNSUP_HD,
        FILE_UNSUP_QT,
        FILE_UNSUP_MP1,
        FILE_UNSUP_MP2,
        FILE_UNSUP_H264,
        FILE_UNSUP_OTHERS
    };
}
