/*
 * Sends game events to Amplitude through a singleton that must share its GameObject with
 * GameInstance. SessionStart initialises Amplitude with the token from DordevelIDChecker,
 * increments the stored session number and logs the session event. Session start, level start,
 * level success and level failure are each guarded by a flag, so each is sent at most once until
 * that flag is cleared. The three level flags are cleared on every scene load, and level start is
 * then sent automatically unless the loaded scene is the main menu. Checkpoint, tutorial and
 * notification events have no guard and are sent on every call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Dordevel.IDChecker;

namespace Dordevel
{
    /// <summary>
    /// OnLevelWasLoaded reads GameInstance.Instance, so the required component keeps that singleton
    /// alongside this one.
    /// </summary>
    [RequireComponent(typeof(GameInstance))]
    public class AcceptAnalytics : Singleton<AcceptAnalytics>
    {
        /// <summary>
        /// Used only by SessionStart to initialise Amplitude.
        /// </summary>
        private readonly AnalyticsLoader analytics = new AnalyticsLoader();

        [Header("Debug Info:")]
        [SerializeField] private bool sessionStartAccepted;
        [SerializeField] private bool levelStartedAccepted;
        [SerializeField] private bool levelFinishedSuccessfullyAccepted;
        [SerializeField] private bool levelFinishedFailedAccepted;

        #region Properties
        public bool LevelStartedAccepted => levelStartedAccepted;
        public bool SessionStartAccepted => sessionStartAccepted;
        #endregion

        #region Default functions
        /// <summary>
        /// The flag is cleared before the singleton setup in the base Awake runs.
        /// </summary>
        protected override void Awake()
        {
            sessionStartAccepted = false;
            base.Awake();
        }

        /// <summary>
        /// Unity calls this after each scene load, so a later level can report start, success and
        /// failure again.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            levelStartedAccepted = false;
            levelFinishedSuccessfullyAccepted = false;
            levelFinishedFailedAccepted = false;

            // This is true for any scene whose path is not the main menu path, so every non-menu
            // scene sends level_started.
            if (GameInstance.Instance.IsCurrentLevelIsPlayable)
            {
                LevelStarted();
            }
        }
        #endregion

        #region Analytics functions
        public void SessionStart()
        {
            // This reads the flag through the singleton instance, which is the same field when
            // this object is that instance.
            if (Instance.SessionStartAccepted)
            {
                return;
            }

            // Amplitude is initialised before the session counter is incremented and before any
            // event is logged from here.
            analytics.InitAmplitude(DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
            PlayerProfile.Instance.UserProperties.IncrementSessionNumber();
            Amplitude.Instance.logEvent("session_start");

            Debug.LogFormat("session_started on level: {0}", SceneManager.GetActiveScene().name);
            sessionStartAccepted = true;
        }

        public void LevelStarted()
        {
            if (Instance.LevelStartedAccepted)
                return;

            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            Amplitude.Instance.logEvent("level_started", properties);

            Debug.LogFormat("level_started: LevelName(id) = {0}", SceneManager.GetActiveScene().name);
            levelStartedAccepted = true;
        }

        public void LevelFinishedSuccessfully(int aStarsCount)
        {
            if (levelFinishedSuccessfullyAccepted)
                return;

            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("stars", aStarsCount);
            Amplitude.Instance.logEvent("level_finished", properties);

            Debug.LogFormat("level_finished: LevelName(id) = {0}, stars = {1}", SceneManager.GetActiveScene().name, aStarsCount);
            levelFinishedSuccessfullyAccepted = true;
        }

        public void LevelFinishedFailed(PlayerScripts.EGameoverReason aReason)
        {
            if (levelFinishedFailedAccepted)
                return;

            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("reason", aReason.ToString());
            Amplitude.Instance.logEvent("level_failed", properties);

            Debug.LogFormat("level_failed: LevelName(id) = {0}, reason = {1}", SceneManager.GetActiveScene().name, aReason);
            levelFinishedFailedAccepted = true;
        }

        public void CheckpointPassed(InGameEnvironments.Checkpoint passedCheckpoint, int aTotalChekpoints)
        {
            // Checkpoint IDs are zero-based, so the checkpoint with ID 0 is reported as cid 1.
            var checkpointID = passedCheckpoint.ID + 1;
            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("cid", checkpointID);
            properties.Add("count", aTotalChekpoints);
            // This is the reciprocal of the last frame's scaled delta time; for example, 0.02 s
            // gives 50.
            properties.Add("fps", (1.0f / Time.deltaTime));
            properties.Add("ctype", passedCheckpoint.Type.ToString());

            Amplitude.Instance.logEvent("level_checkpoint", properties);
        }

        public void TutorialPageOpened(string aTutorialName, string aPageName)
        {
            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("tutorialName", aTutorialName);
            properties.Add("tutorialPageName", aPageName);

            Amplitude.Instance.logEvent("tutorial_page_opened", properties);
        }

        public void TutorialPageCompleted(string aTutorialName, string aPageName)
        {
            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("tutorialName", aTutorialName);
            properties.Add("tutorialPageName", aPageName);

            Amplitude.Instance.logEvent("tutorial_page_completed", properties);
        }

        public void TutorialCompleted(string aTutorialName)
        {
            var properties = new Dictionary<string, object>();
            properties.Add("id", SceneManager.GetActiveScene().name);
            properties.Add("tutorialName", aTutorialName);

            Amplitude.Instance.logEvent("tutorial_completed", properties);
        }

        /// <summary>
        /// Logs the launch state, the launch time and the key from LocalNotification under the
        /// event name IsLaunchedFromNotification, again on every call.
        /// </summary>
        public void Notifications()
        {
            var properties = new Dictionary<string, object>();
            properties.Add("IsLaunchedFromNotification", LocalNotification.IsLaunchedFromNotification());
            properties.Add("GetLaunchNotificationTime", LocalNotification.GetLaunchNotificationTime());
            properties.Add("NotificationKey", LocalNotification.GetNotificationKey());

            Amplitude.Instance.logEvent("IsLaunchedFromNotification", properties);
        }
        #endregion 
    }
}
