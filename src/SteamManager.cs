using ZalnoFen;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

[DisallowMultipleComponent]
internal class SteamManager : MonoBehaviour
{
    /// <summary>
    /// s_instance is the one live manager. s_EverInialized stays true after that manager is
    /// destroyed, so a second SteamAPI init in the same process throws.
    /// </summary>
    private static SteamManager s_instance;
    private static bool s_EverInialized;
    private bool m_bInitialized;
    private Steamworks.SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    private static Action<IAchievementDescription[]> aar;

    public static SteamManager Instance
    {
        get
        {
            // Reading Instance when no manager exists creates one, and its Awake runs the whole
            // Steam start-up again.
            return s_instance ?? new GameObject("SteamManager").AddComponent<SteamManager>();
        }
    }

    public static bool Initialized
    {
        get
        {
            // This goes through Instance, so just checking Initialized can create a SteamManager
            // as a side effect.
            return Instance.m_bInitialized;
        }
    }

    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    private void Awake()
    {
        // A duplicate destroys itself before touching Steam. Its OnDestroy then returns early
        // because s_instance is not it.
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        s_instance = this;

        if (s_EverInialized)

            // This is almost always an error.
            // The most common case where this happens is when SteamManager gets destroyed because of Application.Quit(),
            // and then some Steamworks code in some other OnDestroy gets called afterwards, creating a new SteamManager.
            // You should never call Steamworks functions in OnDestroy, always prefer OnDisable if possible.
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");

        // We want our SteamManager Instance to persist across scenes.
        DontDestroyOnLoad(gameObject);

        // Both version checks only log. Start-up carries on either way.
        if (!Steamworks.Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!Steamworks.DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

            // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
            // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
            // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            if (Steamworks.SteamAPI.RestartAppIfNecessary(Steamworks.AppId_t.Invalid))
            {
                // Application.Quit is ignored in the editor, so the return is what stops the rest
                // of start-up there.
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurrence of it.

            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline language="plaintext"]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline language="plaintext"]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
        m_bInitialized = Steamworks.SteamAPI.Init();

        // On failure m_bInitialized stays false, so Update and OnDestroy skip Steam.
        // s_EverInialized also stays false, so a later Instance access may try again.
        // Social.Active and the save folder are left unset.
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

            return;
        }
        // Set only after Init succeeds, so only a successful start blocks a second one.
        s_EverInialized = true;
        // This must come before the next line, because localUser is read through the new platform.
        Social.Active = new ZalnoFen.Social.Steam.SteamPlatform();
        Debug.Log(Social.Active.localUser.userName);
        Social.Active.LoadAchievementDescriptions((desc) =>
        {
        });

        // The Steam ID names the save folder, so each Steam account on the machine has its own
        // saves.
        string steamUser = Steamworks.SteamUser.GetSteamID().ToString();

        var pth = ZalnoFenUtils.PathCombine(Application.persistentDataPath, steamUser);
        if (Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            // On macOS saves go under Documents/Library/Application Support. For example, product
            // "My Game" becomes folder "io.calnozo.game.my game", because ToLower keeps the space.
            pth = ZalnoFenUtils.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Library", "Application Support", "io.calnozo.game." + Application.productName.ToLower(), steamUser);
        }

        // The save depot is set up only after Steam starts, since the path needs the Steam ID.
        ZalnoFen.Serialization.SaveDepot.Instance.Initialize(pth);

        Debug.LogFormat("Steam initialied with AppID: {0} userId: {1}", Steamworks.SteamUtils.GetAppID(), steamUser);
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    private void OnEnable()
    {
        // Statics are cleared by an assembly reload, so the surviving component registers itself
        // again.
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
        {
            return;
        }

        // The delegate is kept in a field so it stays alive while Steam holds it. The null check
        // stops it being registered again on each enable.
        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            Steamworks.SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }
    }

    private void OnDestroy()
    {
        // Duplicates destroyed in Awake return here, so they neither clear the live instance nor
        // shut Steam down.
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
        {
            return;
        }

        Steamworks.SteamAPI.Shutdown();
    }

    private void Update()
    {
        // Steam callbacks such as Callback<UserStatsReceived_t> are only delivered from
        // RunCallbacks, which runs once per frame here.
        if (!m_bInitialized)
        {
            return;
        }

        // Run Steam client callbacks
        Steamworks.SteamAPI.RunCallbacks();
    }
}
