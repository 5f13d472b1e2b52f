/*
 * Holds app-wide state. Fields without NonSerialized are written when the object is serialized;
 * the NonSerialized ones are runtime state that the constructor rebuilds. The constructor sets
 * defaults for both kinds, creates every event instance, registers one PopupData per popup type
 * and builds its own ParticleManagerData. HasActivePopup and GetActivePopup answer from
 * activePopups, which starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using views;
using views.ui;

namespace datas
{
    [Serializable]
    public class AppData
    {
        //Saved
        public SoundSettings soundSettings;
        /// <summary>
        /// The saved game in progress, kept as a GameData with its own serialized fields.
        /// </summary>
        public GameData activeGameData;
        /// <summary>
        /// Snapshot used to keep the best combo across sessions.
        /// </summary>
        public GameSnapData bestComboAllTime;
        public ThemeType themeType;
        public int highScore;
        public int numSessions;
        public bool swipeCheatIsOn;
        public int tutorialsCompleted;
        public bool tutorialsFinished;
        public int coins;
        public int videoCoinReward;

        public int startBoostPower;
        public int startBoostCost;
        public int offsetCharactersForErrorReport;

        public bool showInterstitial;
        public bool showBanner;
        public int numSessionsBeforeAd;
        public int minSessionTimeBetweenAds;
        public int scoreAmountToEarnCoin;

        public int rewardedVideosWatched;

        public bool adsRemoved;
        public string version;
        public string pfVersion;
        /// <summary>
        /// Starts as an empty list; the constructor adds no themes to it.
        /// </summary>
        public List<ThemeType> unlockedThemes;
        public bool tutorialStartBoostCompleted;

        //App setup data
        [NonSerialized]
        public int numPieces;
        [NonSerialized]
        public string openLeaderboard;
        [NonSerialized]
        public int difficulty;

        [NonSerialized]
        public int columns;
        [NonSerialized]
        public int rows;
        [NonSerialized]
        public float appSessionTimer;
        [NonSerialized]
        public float lastShownAdTimer;

        [NonSerialized]
        public Theme theme;
        [NonSerialized]
        public List<ChallengeData> challenges;

        [NonSerialized]
        public UnityEvent gameStartedEvent;
        [NonSerialized]
        public UnityEvent gameCompletedEvent;
        [NonSerialized]
        public UnityEvent gameClosedEvent;
        [NonSerialized]
        public UnityEvent gameContinuedEvent;
        [NonSerialized]
        public UnityEvent friendsChangedEvent;
        [NonSerialized]
        public PopupEvent popupOpenedEvent;
        [NonSerialized]
        public PopupEvent popupClosedEvent;
        [NonSerialized]
        public UnityEvent coinsChangedEvent;
        [NonSerialized]
        public FBEvent fbLoggedInEvent;
        [NonSerialized]
        public LeaderboardEvent leaderboardUpdateEvent;
        [NonSerialized]
        public UnityEvent screenChangedEvent;

        /// <summary>
        /// Changes to this are paired with screenChangedEvent, which carries no arguments, so
        /// listeners read the new value from here.
        /// </summary>
        [NonSerialized]
        public ScreenType currentScreen;
        [NonSerialized]
        public int numMatches;
        [NonSerialized]
        public bool friendsLoaded;

        [NonSerialized]
        public List<FriendData> friends;
        [NonSerialized]
        public FriendData self;

        [NonSerialized]
        public GameData oldGameData;

        [NonSerialized]
        public List<PopupData> popups;
        /// <summary>
        /// Subset of popups that is currently shown; both lists start as separate instances.
        /// </summary>
        [NonSerialized]
        public List<PopupData> activePopups;
        [NonSerialized]
        public UnityEvent themeChangedEvent;
        [NonSerialized]
        public UnityEvent themeUnlockedEvent;
        /// <summary>
        /// This instance is separate from the one that GameData.Initialize creates, so app-level
        /// particles and in-game particles live in different pools and active lists.
        /// </summary>
        [NonSerialized]
        public ParticleManagerData particleManagerData;
        [NonSerialized]
        public LeaderboardEvent leaderboardChangedEvent;

        [NonSerialized]
        public bool editorEnabled;

        [NonSerialized]
        public List<ThemeType> allThemes;
        [NonSerialized]
        public UnityEvent adRemovedEvent;
        [NonSerialized]
        public UnityEvent highScoreChangedEvent;
        [NonSerialized]
        public UnityEvent coinsAddedEvent;
        /// <summary>
        /// Runtime copy of a theme type alongside the saved themeType.
        /// </summary>
        [NonSerialized]
        public ThemeType oldThemeType;

        public AppData()
        {
            this.offsetCharactersForErrorReport = 0;
            // Default values for the economy and ad settings; a deserialized instance replaces
            // them with the stored values.
            this.scoreAmountToEarnCoin = 500;
            this.videoCoinReward = 30;
            this.startBoostCost = 30;
            this.startBoostPower = 80;
            this.showBanner = true;
            this.showInterstitial = true;
            this.numSessionsBeforeAd = 3;
            this.minSessionTimeBetweenAds = 180;
            this.offsetCharactersForErrorReport = 0;
            this.unlockedThemes = new List<ThemeType>();
            this.rewardedVideosWatched = 0;
            this.coins = 0;

            //Non saved stuff
            this.currentScreen = ScreenType.NONE;
            this.appSessionTimer = 0;
            this.lastShownAdTimer = 0;
            this.openLeaderboard = StatisticNames.ALL_TIME_SCORES;
            this.themeType = ThemeType.DARK;
            this.soundSettings = new SoundSettings();
            this.friends = new List<FriendData>();
            this.swipeCheatIsOn = false;

            this.columns = 9 ;
            this.rows = 9 ;
            this.numPieces = 2;
            this.numMatches = 3;
            this.numSessions = 0;
            this.friendsLoaded = false;

            // Starts at -1, below any count of completed tutorials.
            this.tutorialsCompleted = -1;

            this.coinsChangedEvent = new UnityEvent();
            this.gameStartedEvent = new UnityEvent();
            this.gameCompletedEvent = new UnityEvent();
            this.gameClosedEvent = new UnityEvent();
            this.gameContinuedEvent = new UnityEvent();
            this.themeChangedEvent = new UnityEvent();
            this.themeUnlockedEvent = new UnityEvent();
            this.adRemovedEvent = new UnityEvent();
            this.highScoreChangedEvent = new UnityEvent();
            this.coinsAddedEvent = new UnityEvent();
            this.screenChangedEvent = new UnityEvent();
            this.friendsChangedEvent = new UnityEvent();
            this.fbLoggedInEvent = new FBEvent();
            this.popupOpenedEvent = new PopupEvent();
            this.popupClosedEvent = new PopupEvent();
            this.leaderboardUpdateEvent = new LeaderboardEvent();
            this.leaderboardChangedEvent = new LeaderboardEvent();
            this.challenges = new List<ChallengeData>();
            this.activePopups = new List<PopupData>();
            this.highScore = 0;
            this.difficulty = 5;

            this.popups = new List<PopupData>();
            
            // Seven popups are registered, one per type, in this order. Lookups by type have to
            // search the list.
            PopupData pausePopup = new PopupData(PopupType.PAUSE);
            PopupData optionsPopup = new PopupData(PopupType.OPTIONS);
            PopupData creditPopup = new PopupData(PopupType.CREDITS);
            PopupData themePopup = new PopupData(PopupType.THEME);
            PopupData purchasingPopup = new PopupData(PopupType.PURCHASING);
            PopupData removeAdsPopup = new PopupData(PopupType.REMOVE_ADS);
            PopupData peekThemePopup = new PopupData(PopupType.PEEK_THEME);
            this.popups.Add(pausePopup);
            this.popups.Add(optionsPopup);
            this.popups.Add(creditPopup);
            this.popups.Add(themePopup);
            this.popups.Add(purchasingPopup);
            this.popups.Add(removeAdsPopup);
            this.popups.Add(peekThemePopup);

            this.particleManagerData = new ParticleManagerData();
            // Three themes are listed here, while unlockedThemes starts empty.
            this.allThemes = new List<ThemeType>() { ThemeType.DARK, ThemeType.LIGHT, ThemeType.XMAS };
        }

        /// <summary>
        /// True whenever at least one popup is in activePopups.
        /// </summary>
        public bool HasActivePopup()
        {
            if (this.activePopups.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports the entry at index 0, so with several active popups it is the first one in the
        /// list. Returns PopupType.NONE when the list is empty.
        /// </summary>
        public PopupType GetActivePopup()
        {
            if (this.activePopups.Count > 0)
            {
                return this.activePopups[0].type;
            }
            return PopupType.NONE;
        }
    }
}
