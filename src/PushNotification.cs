/*
 * Keeps one persistent instance that schedules Android reminder notifications when the app is
 * paused and cancels them when it resumes. It also reads remote settings through Firebase Remote
 * Config. Each pause clears anything pending, then queues six reminders at one hour, one day, two
 * days, one week, two weeks and thirty days, each with its own randomly drawn message. Firebase
 * setup starts with InitFireBase: once the dependency check passes, defaults are registered and a
 * fetch begins, and only a successful fetch is activated. DisplayData then logs the active values
 * and opens the store link.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;
using Firebase;
using Firebase.Extensions;
using Firebase.RemoteConfig;
using System.Threading.Tasks;
public class PushNotification : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake. Any later copy destroys itself, so this stays the only instance
    /// across scene loads.
    /// </summary>
    public static PushNotification Instance { get; private set;}
    public string[] LocalNotificationString =  new string[]{
          "Stickman wants to continue fighting!",
         "Zombies are getting stronger, keep fighting!",
         "You need more power to kill the zombies",
         "Game is too hard! Come back, i'll help you",
         "Stickman misses you. Keep fighting!",
         "Zombies are attacking our Earth. Back and fight!"
    };
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            this.gameObject.name = "GameAnalys";
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A true flag means the app is going to the background, so reminders are queued. False means
    /// it is returning, so all of them are cleared and none fire during play.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) {
            ScheduleNotification();
        } else {
            CancelAllScheduleNotification();
        }
    }

    void RegisterForNotif()
    {
    }

    public void ScheduleNotification()
    {
        // Cancelling first stops repeated pauses from stacking duplicate sets of six reminders.
        CancelAllScheduleNotification();
        ScheduleNotificationAndroid();
    }
    public void CancelAllScheduleNotification() {
        NotificationManager.CancelAll();
    }

    void ScheduleNotificationIOS() {

    }

    void ScheduleNotificationAndroid() {

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Length-1. Each reminder draws separately, so two reminders can repeat a message.
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromMinutes(60), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(24), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromHours(48), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromDays(7), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromDays(14), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromDays(30), "Stickman And Zombie", LocalNotificationString[UnityEngine.Random.Range(0, LocalNotificationString.Length)], new Color(0, 0.6f, 1), NotificationIcon.Message);
    }
    void Start(){
    }



    /// <summary>
    /// Starts as UnavailableOther and is overwritten by the check result, so code reading it before
    /// the check finishes sees the service as unavailable.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;



    public void InitFireBase() {

        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task => {
            dependencyStatus = task.Result;
            // Only Available goes on to defaults and the fetch. Any other status ends Firebase
            // setup here after logging it.
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                InitializeFirebase();
            } else {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }
    void InitializeFirebase() {
        System.Collections.Generic.Dictionary<string, object> defaults =
          new System.Collections.Generic.Dictionary<string, object>();

        // These are the values that are used if we haven't fetched data from the
        // server
        // yet, or if we ask for values that the server doesn't have:
        defaults.Add("version_code_android", "1");
        // The default version name is the build's own version, so before any fetch is activated
        // the remote version matches the installed one.
        defaults.Add("version_name_android", Application.version);
        defaults.Add("link_store_android", "https://play.google.com/store/apps/details?id=com.solritra.stickman");

        FirebaseRemoteConfig.SetDefaults(defaults);
        Debug.Log("RemoteConfig configured and ready!");

        // Defaults are set before fetching, so any value read before activation falls back to
        // them.
        FetchData();

    }



    public void DisplayData() {
        Debug.Log("Current Data:");

        Debug.Log("version_code_android: " +  FirebaseRemoteConfig.GetValue("version_code_android").StringValue);
        Debug.Log("version_name_android: " +  FirebaseRemoteConfig.GetValue("version_name_android").StringValue);
        Debug.Log("link_store_android: " +  FirebaseRemoteConfig.GetValue("link_store_android").StringValue);

        // Opens whichever link is active: the fetched one after a successful activation, otherwise
        // the default.
        Application.OpenURL(FirebaseRemoteConfig.GetValue("link_store_android").StringValue);
    }

    public void FetchData() {
        Debug.Log("Fetching data...");
        System.Threading.Tasks.Task fetchTask =
        FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        fetchTask.ContinueWith(FetchComplete);
    }

    void FetchComplete(Task fetchTask) {
        // The task state only chooses a log line. What happens next depends on
        // Info.LastFetchStatus below.
        if (fetchTask.IsCanceled) {
            Debug.Log("Fetch canceled.");
        } else if (fetchTask.IsFaulted) {
            Debug.Log("Fetch encountered an error.");
        } else if (fetchTask.IsCompleted) {
            Debug.Log("Fetch completed successfully!");
        }

        var info = FirebaseRemoteConfig.Info;
        Debug.Log("info.LastFetchStatus!  " + info.LastFetchStatus);
        Debug.Log("info.LastFetchFailureReason!  " + info.LastFetchFailureReason);
        switch (info.LastFetchStatus) {
            case LastFetchStatus.Success:
                // Only a successful fetch is activated. Failed or pending fetches leave the
                // earlier active values or the defaults in use.
                FirebaseRemoteConfig.ActivateFetched();

                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason) {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        // ThrottledEndTime gives the time after which another fetch is allowed.
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }


    }
}
