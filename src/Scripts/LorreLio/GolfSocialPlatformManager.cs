using UnityEngine;
using System;
using Dalvitix_ServicesUtils.TimeOut;

namespace LorreLio
{
    // NOTE: the methods will enqueue event handlers are only activated when there's an active user logged in
    public class GolfSocialPlatformManager : MonoBehaviour
    {
        const string skipGooglePlayLogin = "SkipGooglePlayLogin";

        // ----------------

        #region Instance

        protected static GolfSocialPlatformManager instance = null;

        #endregion

        #region Private Attributes

        private bool initWasCalled = false;
        private Implementations.GameSocialPlatformImplementation implementation;

        #endregion


        // ----------------

        #region Instance Getters

        public static GolfSocialPlatformManager Instance
        {
            get { return instance; }
        }

        #endregion

        #region Accessors

        public bool IsLoggedIn
        {
            get { return implementation.IsLoggedIn; }
        }

        #endregion


        // ------------------


        // ---------------
        // Event Handling
        // ---------------

        #region Awake / Start

        protected void Awake()
        {
            if(instance != null)
            {
                Debug.LogError("There can be only one GameSocialPlatformsManager");
            }
            instance = this;

            if(transform.parent != null)
            {
                DontDestroyOnLoad(transform.parent.gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }

            SetImplementation();
        }

        protected void OnDestroy()
        {
            instance = null;
        }

        private void SetImplementation()
        {
#if UNITY_EDITOR
            implementation = gameObject.AddComponent<Implementations.FakeGameSocialPlatformImplementation>();
#elif UNITY_ANDROID
            implementation = gameObject.AddComponent<Implementations.AndroidGameSocialPlatformImplementation>();
#endif

            Log("SetImplementation - implementation: " + implementation);
        }

        #endregion


        private void OnApplicationPause(bool paused)
        {
            if(!paused)
            {
                implementation.OnApplicationResumed();
            }
        }

        // ------------------ Sign In

        private void UpdateGoogleLoginPref()
        {
            Log("UpdateGoogleLoginPref skipGooglePlayLogin - IsLoggedIn: " + IsLoggedIn);
            PlayerPrefs.SetInt(skipGooglePlayLogin, IsLoggedIn ? 0 : 1);
            PlayerPrefs.Save();
        }


        // ------------------
        // Achievements
        // ------------------

        #region Init

        public void Initialize()
        {
            if(!initWasCalled)
            {
                implementation.Init();
                initWasCalled = true;
            }
        }



        #endregion

        #region LogIn

        public void PreloaderLogin()
        {
            // if user has preferences set to NOT start implementation, we should skip that from the get go
            bool skipGameSocialLogin = PlayerPrefs.GetInt(skipGooglePlayLogin, 0) != 0;

            Log("PreloaderLogin - skipGameSocialLogin: " + (skipGameSocialLogin ? "YES" : "NO"));
            if(!skipGameSocialLogin)
            {
                OnTimeOutState.DisableConnectionTimeout();
                LogIn((success) =>
                {
                    OnTimeOutState.EnableConnectionTimeout();
                });
            }
        }

        private void LogIn(Action<bool> callback)
        {
            Log("LogIn");
            implementation.LogIn(delegate (bool success)
            {
                Log("LogIn CALLBACK - success?: " + success);

                // saving this preference allows for users to not see the login screen at the next opening (they wanted to explicitly block that)
                PlayerPrefs.SetInt(skipGooglePlayLogin, success ? 0 : 1);
                PlayerPrefs.Save();

                if(callback != null)
                {
                    callback(success);
                }
            });
        }

        #endregion

        #region Show UI

        public void ShowAchievementsUI()
        {
            Log("ShowAchievementsUI - IsLoggedIn: " + IsLoggedIn);
            OnTimeOutState.DisableConnectionTimeout();
            if(!IsLoggedIn)
            {
                LogIn((success) =>
                {
                    if(success)
                    {
                        Log("ShowAchievementsUI CALLBACK - success?: " + success);
                        implementation.ShowAchievementsUI(() =>
                        {
                            UpdateGoogleLoginPref();
                            OnTimeOutState.EnableConnectionTimeout();
                            if(IsLoggedIn && AchievementsManager.Instance != null)
                            {
                                AchievementsManager.Instance.Initialize();
                            }
                        });
                    }
                    else
                    {
                        OnTimeOutState.EnableConnectionTimeout();
                    }
                });
            }
            else
            {
                implementation.ShowAchievementsUI(() =>
                {
                    Log("ShowAchievementsUI CALLBACK");
                    UpdateGoogleLoginPref();
                    OnTimeOutState.EnableConnectionTimeout();
                });
            }
        }

        #endregion

        #region UpdateAchievement

        public void UnlockAchievement(string id, Action<bool> callback)
        {
            Log("UnlockAchievement - IsLoggedIn?: " + IsLoggedIn + " id: " + id);
            if(!IsLoggedIn)
            {
                if(callback != null)
                {
                    callback(false);
                }
                return;
            }
            implementation.UnlockAchievement(id, callback);
        }

        public void RevealAchievement(string id, Action<bool> callback)
        {
            Log("RevealAchievement - IsLoggedIn?: " + IsLoggedIn + " id: " + id);
            if(!IsLoggedIn)
            {
                if(callback != null)
                {
                    callback(false);
                }
                return;
            }
            implementation.RevealAchievement(id, callback);
        }

        public void ProgressAchievement(string id, float value, Action<bool> callback)
        {
            Log("ProgressAchievement - IsLoggedIn?: " + IsLoggedIn + " id: " + id + " value: " + value);
            if(!IsLoggedIn)
            {
                if(callback != null)
                {
                    callback(false);
                }
                return;
            }
            implementation.ProgressAchievement(id, value, callback);
        }

        #endregion

        #region Leaderboards

        public void ShowLeaderboardsUI(Action onDismissedCallback)
        {
        }

        public void ReportScore(string id, long score, Action<bool> callback)
        {
            if(!IsLoggedIn)
            {
                if(callback != null)
                {
                    callback(false);
                }
                return;
            }
            implementation.ReportScore(id, score, callback);
        }

        #endregion

        public void Log(string str)
        {
        }
    }
}
