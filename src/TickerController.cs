/*
 * Builds three scrolling ticker lines: career progress, daily challenges and one-on-one matches.
 * Each line is stored in PlayerPrefs through a TickerText, which also pushes it to its label. Init
 * must run first: it binds the labels, restores pending match info and sets the flag most entry
 * points check. RefreshTicker computes career and daily text synchronously from the progression
 * config, the saved profile and the daily manager. One-on-one text is asynchronous:
 * RefreshOneOnOneTicker arms a flag, the polled OnUpdate fetches match data for every match, the
 * final counted response triggers UpdateStatus, and each returned opponent lookup rebuilds the
 * whole line from the shared OneOnOneData dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WWWPlayer;
/*
###################################
               Singleton
#####################################
*/

public class TickerController
{
    static TickerController instance;
    /// <summary>
    /// Created on first access and reused on every later read.
    /// </summary>
    public static TickerController Instance
    {
        get
        {
            if (instance == null)
                instance = new TickerController();

            return instance;
        }
    }

    public TickerText CareerTickerText { get; set; }
    public TickerText DailiesTickerText { get; set; }
    public TickerText OneOnOneTickerText { get; set; }
    /// <summary>
    /// Sum of the best scores of completed dailies, recomputed on every UpdateDailies call.
    /// </summary>
    int TotalDailyScore { get; set; }
    /// <summary>
    /// Only positive totals get a plus sign; negatives already carry a minus, so 3 gives "+3", 0
    /// gives "0" and -2 gives "-2".
    /// </summary>
    string TotalDailyScoreStr { get { return (TotalDailyScore > 0 ? "+" : string.Empty) + TotalDailyScore; } }
    /// <summary>
    /// Recomputed on every read, so each daily message shows the time left at the moment it is
    /// built.
    /// </summary>
    string RemainingDays { get { return GetWeeklyTimer(); } }
    public const string MatchData = "OneOnOneMatchData";

    public Dictionary<string, string>    matchIdList = new Dictionary<string, string>();
    /// <summary>
    /// Per-match ticker state keyed by match id. The one-on-one line is built by walking this
    /// dictionary in enumeration order, and UpdateMatchData prunes keys that are no longer among
    /// the current matches.
    /// </summary>
    public Dictionary<string, OneOnOneInfo> OneOnOneData = new Dictionary<string, OneOnOneInfo>();
    string tickerDataPath = "TickerData";
    /// <summary>
    /// Number of spaces MatchSeparator places between two match messages.
    /// </summary>
    public const int MatchGap = 40;

    /// <summary>
    /// Only SetDailyData uses this. Its second pass sets it to Progress when an unfinished current
    /// or past daily is seen, and it is reset to None when that pass ends.
    /// </summary>
    DailyState curDailyState;
    /// <summary>
    /// Set by Init. RefreshTicker, UpdateOneOnOneTicker, SetDailyData and UpdateOneOnOneCustom
    /// return early while it is false.
    /// </summary>
    bool isInit;
    
    public TickerController() { }
    /// <summary>
    /// Match info saved before a match id was known. Init restores it from PlayerPrefs, and
    /// OnUpdate attaches it to the newest opened match.
    /// </summary>
    OneOnOneInfo tempOneOnOneInfo;

    /// <summary>
    /// Expects at least three labels, in the order one-on-one, dailies, career. The stored
    /// one-on-one text is cleared before its TickerText is built, so that label starts empty while
    /// the other two show their last persisted text.
    /// </summary>
    public void Init(List<ScrollingTextRightToLeft> labels)
    {
        isInit = true;

        PlayerPrefs.SetString("OneOnOneTicker", string.Empty);
        OneOnOneTickerText = new TickerText("OneOnOneTicker", string.Empty, labels[0]);

        DailiesTickerText = new TickerText("DailiesTicker", string.Empty, labels[1]);
        CareerTickerText = new TickerText("CareerTicker", string.Empty, labels[2]);

        
        // moved here because FB login may require time to initialize and our only storage is right now playerpref.
            
        var str = PlayerPrefs.GetString("TempOneOnOneInfo");

        // A missing or empty stored value leaves tempOneOnOneInfo null; otherwise the value is
        // parsed with OneOnOneInfo.Deserialize, which expects the ToString field layout.
        if (!string.IsNullOrEmpty(str))
        {
            tempOneOnOneInfo = new OneOnOneInfo();
            tempOneOnOneInfo.Deserialize(str);
        }

        RefreshTicker();
    }

    /// <summary>
    /// MainMenu.Instance is tested as a Unity object, so an absent or destroyed menu also stops the
    /// refresh. Career and daily text are rebuilt here. The one-on-one line gets requests now
    /// through UpdateStatus and is rebuilt again after the next OnUpdate round, which UpdateCareer
    /// arms.
    /// </summary>
    public void RefreshTicker()
    {
        Debug.Log("<color=red> Refresh!</color>");
        if (!isInit || !MainMenu.Instance)
        {
            return;
        }
        
        // Career
        UpdateCareer();


        // Daily
        SetDailyData();

        // 121
        UpdateStatus();
    }
    
    /// <summary>
    /// Writes one message to the dailies ticker, and later calls overwrite earlier ones. If every
    /// daily is completed, including an empty list, it shows DailyComplete. Otherwise isUptoDate
    /// true gives DailyScore, isScoreAvailable true gives NewDailyScore, and anything else gives
    /// NewDailyAvailable.
    /// </summary>
    void UpdateDailies(bool isScoreAvailable = true, bool isUptoDate = true)
    {
        TotalDailyScore = UnityService<DailyManager>.Instance.Dailies.Where(t =>
        {
            return t.CurrentState == Daily.State.Completed;
        }).Sum(t => t.BestPlayerScore);

        // A daily still in the New state demotes an up-to-date call. For example, (true, true)
        // with one New daily ends as NewDailyScore instead of DailyScore.
        if (isScoreAvailable && isUptoDate)
        {
            if (UnityService<DailyManager>.Instance.Dailies.Count(t =>
            {
                return t.CurrentState == Daily.State.New;
            }) > 0)
            {
                isUptoDate = false;
            }
        }

        if (UnityService<DailyManager>.Instance.Dailies.Count(t =>
        {
            return t.CurrentState == Daily.State.Completed;
        }) == UnityService<DailyManager>.Instance.Dailies.Count)
        {
            DailiesTickerText.Value = string.Format(TickerMessages.DailyComplete);
        }
        else
        {
            if (isScoreAvailable)
            {
                DailiesTickerText.Value = string.Format(TickerMessages.NewDailyScore, TotalDailyScoreStr, RemainingDays);
            }
            else
            {
                DailiesTickerText.Value = TickerMessages.NewDailyAvailable;
            }
            // Checked after the score/new branch, so an up-to-date call replaces whatever that
            // branch wrote. DailyScore takes the remaining time first and the score second, the
            // reverse of NewDailyScore.
            if (isUptoDate)
            {
                DailiesTickerText.Value = string.Format(TickerMessages.DailyScore, RemainingDays, TotalDailyScoreStr);
            }
        }
        UnityEngine.Debug.Log("<color=blue>Dailies : " + DailiesTickerText.Value + "</color>");
    }

    /// <summary>
    /// Snapshot of one career course's progress, filled once in the constructor from the
    /// progression config and the saved profile.
    /// </summary>
    public class CareerCourseInfo
    {
        private int index;
        private string courseThemeName;
        public bool isUnlocked;
        public int currentHoleNo;
        int totalScore;
        int totalLevels;
        /// <summary>
        /// Courses sit back to back in the global level numbering, 18 levels each.
        /// </summary>
        const int levelsPerCourse = 18;

        /// <summary>
        /// index selects both the course config entry and the per-course entries in the profile's
        /// unlocked and last-level lists, so it must be valid for all three.
        /// </summary>
        public CareerCourseInfo(int index)
        {
            this.index = index;
            var ci = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[index];
            courseThemeName = ci.CourseName;
            isUnlocked = UnityService<PersistentManager>.Instance.ProfilePlayerScore.UnlockedCourses[index];
            currentHoleNo = UnityService<PersistentManager>.Instance.ProfilePlayerScore.LastUnlockedLevelList[index];
            // Sums best shots minus par over the holes reached so far. For course index 1 with
            // currentHoleNo 3, levels 19 to 21 are summed; best shots 4, 5 and 3 on par-4 holes
            // give 0 + 1 - 1 = 0. A hole counter of 0 runs no iterations and leaves 0.
            totalScore = 0;
            for (int i = levelsPerCourse * index + 1; i <= levelsPerCourse * index + currentHoleNo; i++) // as now the first level is hole number 1, we added 1
            {
                var li = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(i);
                totalScore += UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(li.LevelNumber) - li.Par;
            }
        }

        public string CourseName
        {
            get { return Localization.Get(courseThemeName); }
        }
        
        public string TotalScoreStr { get { return (totalScore > 0 ? "+" : string.Empty) + totalScore; } }
        public bool IsComplete
        {
            get
            {
                // Complete once the hole counter reaches 18 and at least one objective was earned
                // on the course's last level, 18 × (index + 1); that is level 36 for index 1.
                var nbObjectivesEarnedPerLevel = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(levelsPerCourse * (index+1));
                if (currentHoleNo >= levelsPerCourse && nbObjectivesEarnedPerLevel > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public string TickerText
        {
            get
            {
                string str = string.Empty;
                
                if (!IsComplete)
                {
                    // A hole counter of 0 is shown as hole 1, and the field itself is set to 1.
                    // The trailing space in HoleInCourse separates the sentences that UpdateCareer
                    // concatenates.
                    if (currentHoleNo == 0)
                        currentHoleNo = 1;

                    str = string.Format(TickerMessages.HoleInCourse, currentHoleNo, CourseName);
                }
                
                return str;
            }
        }
    }

    /// <summary>
    /// Binds one PlayerPrefs key to one scrolling label. The stored string is what Value returns,
    /// and every write is pushed to the label at once.
    /// </summary>
    public class TickerText
    {
        string key;
        string defaultValue;
        ScrollingTextRightToLeft label;

        public TickerText(string key, string defaultValue, ScrollingTextRightToLeft label)
        {
            this.key = key;
            this.defaultValue = defaultValue;
            this.label = label;

            // Re-assigning the stored value pushes the persisted text into the label as soon as
            // the object is built.
            Value = Value;
        }

        public string Value
        {

            get
            {
                // The default applies only when the key has never been stored; a stored empty
                // string is returned as is.
                var str = PlayerPrefs.GetString(key, defaultValue);
                return str;
            }

            set
            {
                PlayerPrefs.SetString(key, value);
                // Only the one-on-one key uses the label's delayed initialisation. The other keys
                // re-read the value just stored and apply it immediately.
                if (key == "OneOnOneTicker")
                {
                    label.InitDataDelayed(value);
                }
                else
                {
                    label.InitData(Value);
                }
            }
        }

        /// <summary>
        /// Reading needs a label; setting does nothing when there is none.
        /// </summary>
        public bool IsActive
        {
            get { return label.Root.activeSelf; }

            set
            {
                if (label == null) return;
                label.Activate(value);
            }
        }
    }

    /// <summary>
    /// Bookkeeping for OnUpdate's fetch round: the number of responses expected, the number
    /// received, and whether a round has been requested.
    /// </summary>
    int maxCounter;
    int counter;
    bool isUpdate;

    /// <summary>
    /// Arms the next one-on-one fetch round, then rebuilds the career line from a fresh
    /// CareerCourseInfo per configured course. The line stays empty until the first course's hole
    /// counter is above zero.
    /// </summary>
    public void UpdateCareer()
    {
        RefreshOneOnOneTicker();
        CareerTickerText.Value = string.Empty;
        int totalCourses = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length;
        CareerCourseInfo[] infoSet = new CareerCourseInfo[totalCourses];
        for (int i = 0; i < totalCourses; i++)
        {
            infoSet[i] = new CareerCourseInfo(i);
        }

        int complete = infoSet.Count(t => t.IsComplete);
        int loc = infoSet.Count(t => t.isUnlocked);
        
        if (infoSet[0] != null && infoSet[0].currentHoleNo > 0)
        {
            if (complete == totalCourses)
            {
                // The integer overload excludes the upper bound, so the pick falls between 0 and
                // totalCourses - 1.
                var random = UnityEngine.Random.Range(0, totalCourses);

                CareerTickerText.Value = string.Format(TickerMessages.AllCourseComplete, infoSet[random].CourseName, infoSet[random].TotalScoreStr);
            }
            else if (complete == loc)
            {
                // Reached only when not every course is complete while the completed and unlocked
                // counts match, so at least one course is locked. The scan starts at 1 so that i -
                // 1 names the course before the first locked one. If only course 0 is locked, the
                // line stays empty.
                for (int i = 1; i < infoSet.Length; i++)
                {
                    if (!infoSet[i].isUnlocked)
                    {
                        CareerTickerText.Value = string.Format(TickerMessages.NextLockedCourse, infoSet[i - 1].CourseName, infoSet[i].CourseName);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < infoSet.Length; i++)
                {
                    if (infoSet[i].isUnlocked && !infoSet[i].IsComplete)
                    {
                        // Appended with +=, so every unlocked, unfinished course adds its own
                        // sentence to the line cleared above.
                        CareerTickerText.Value += infoSet[i].TickerText;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Meant to be polled. It does nothing until RefreshOneOnOneTicker sets isUpdate, then runs one
    /// fetch round and clears the flag.
    /// </summary>
    public void OnUpdate()
    {
        if (isUpdate)
        {
            // Saved temp info is bound to the last opened match only when that match has no entry
            // yet, and only then is the PlayerPrefs copy deleted. The in-memory copy is dropped in
            // either case.
            var match = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.LastOrDefault(t => t.MatchStatus == "Opened");
            if (tempOneOnOneInfo != null && match != null)
            {
                string mid = match.Id;

                if (!OneOnOneData.ContainsKey(mid))
                {
                    tempOneOnOneInfo.matchID = mid;
                    OneOnOneData[mid] = tempOneOnOneInfo;
                    PlayerPrefs.DeleteKey("TempOneOnOneInfo");
                }

                tempOneOnOneInfo = null;
            }

            // maxCounter is captured before the requests go out; ResponseRecevied compares against
            // it to tell when every match has answered.
            isUpdate = false;
            counter = 0;
            maxCounter = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count;
            if (maxCounter > 0)
            {
                foreach (var match2 in UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches)
                {
                    ServerDataContainer.Instance.GetMatchData(match2.Id, ResponseRecevied);
                }
            }
            else
            {
                UpdateStatus();
            }
        }
    }

    /// <summary>
    /// UpdateStatus runs only on the response that makes the count equal maxCounter, for example
    /// the third of three. A round with a missing response never reaches it.
    /// </summary>
    public void ResponseRecevied()
    {
        counter++;
        if (counter == maxCounter)
        {
            UpdateStatus();
        }
    }

    /// <summary>
    /// Issues an opponent-info request through UpdateOneOnOneTicker for each entry in the match
    /// list, or falls back to the compete message when the list is empty. Afterwards it shows or
    /// hides the label according to whether versus play is allowed.
    /// </summary>
    void UpdateStatus()
    {
        int matchCount = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count;
        if (matchCount > 0)
        {
            int counter = 0;
            foreach (var match in UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches)
            {
                var index = UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(match.Id);
                // The slot index is checked against the match list before its state is read.
                if (UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count > index)
                {
                    UpdateOneOnOneTicker((counter++) + ". MatchStatus : " + match.MatchStatus + " & MatchState : " + UnityService<TurnBasedMatchManager>.Instance.GetMatchState(index), string.Empty);
                }
                else
                {
                    UpdateOneOnOneTicker((counter++) + ". MatchStatus : " + match.MatchStatus + " & MatchState : " , string.Empty);
                }
            }
        }
        else
        {
            UpdateOneOnOneTicker("Matches = 0", string.Empty);
        }
        OneOnOneTickerText.IsActive = NFtueManager.Instance.AllowVersus;
    }

    /// <summary>
    /// Only sets the flag; the fetch itself happens on the next OnUpdate call.
    /// </summary>
    public void RefreshOneOnOneTicker()
    {
        isUpdate = true;
        Debug.Log("<color=green>Fetching</color>");
    }

    /// <summary>
    /// Requests the opponent's player info for one match and routes the reply to
    /// OnGetTickerDataCompleted. An empty matchID selects the last match in the list; otherwise the
    /// match with that id is used.
    /// </summary>
    void UpdateOneOnOneTicker(string msg, string matchID = "")
    {
        if (!isInit)
        {
            return;
        }
        
        var count = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count;
        if (count > 0)
        {
            var match = matchID == string.Empty ? UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches[count - 1] : UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Find(t => t.Id == matchID);
            FetchPlayerInfoRequest request = new FetchPlayerInfoRequest();

            // Falls back to the pending player id when the opponent id is null or empty.
            string pid = match.GetOpponentPlayerId();
            if (string.IsNullOrEmpty(pid))
            {
                pid = match.PendingPlayerId;
            }

            request.SetupRequest(pid);
            // Copied into a local so the callback reports the match this request was made for.
            var mid = match.Id;
            request.OnCompleted += delegate(RequestResult rs, FetchPlayerInfoRequest rq)
            {
                OnGetTickerDataCompleted(mid, rq);
            };
            UnityService<WWWManager>.Instance.Commit(request);
        }
        else
        {
            ClearMatchData();
        }
    }

    /// <summary>
    /// Built fresh on every read: MatchGap spaces, which is 40.
    /// </summary>
    public string MatchSeparator
    {
        get
        {
            string separator = string.Empty;
            for (var i = 0; i < MatchGap; i++)
            {
                separator += " ";
            }
            return separator;
        }
    }

    /// <summary>
    /// Replaces the whole one-on-one line with the generic compete prompt; it is used when the
    /// match list is empty.
    /// </summary>
    public void ClearMatchData()
    {
        OneOnOneTickerText.Value = TickerMessages.OneOnOneCompete;
    }
    
    /// <summary>
    /// Ignores data without a match id. Otherwise it creates the entry if needed and overwrites its
    /// result fields, leaving the opponent name and status to UpdateMatchData.
    /// </summary>
    public void SetMatchData(ResponseData rd)
    {
        if(string.IsNullOrEmpty(rd.matchID)) return;
        
        if (!OneOnOneData.ContainsKey(rd.matchID))
        {
            OneOnOneData[rd.matchID] = new OneOnOneInfo(rd.matchID);     
        }

        OneOnOneData[rd.matchID].fromParForLevel = rd.fromParForLevel;
        OneOnOneData[rd.matchID].score = rd.score;
        OneOnOneData[rd.matchID].isMultipleHoles = rd.isMultipleHoles;
        OneOnOneData[rd.matchID].points = rd.points;
    }

    
    /// <summary>
    /// Syncs OneOnOneData with the current match list in order. Entries for vanished matches are
    /// dropped, every current match gets an entry with a fresh status, and then the entry for id
    /// receives the opponent name.
    /// </summary>
    void UpdateMatchData(string id, string name)
    {
        // Except yields the distinct keys missing from the current match ids. They are copied to
        // an array first because the dictionary cannot be changed while it is being enumerated.
        var invalid = OneOnOneData.Select(t => t.Key).Except(UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Select(t => t.Id)).ToArray();
        for (int i = 0; i < invalid.Length; i++)
        {
            OneOnOneData.Remove(invalid[i]);
        }

        foreach (var match in UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches)
        {
            if (!OneOnOneData.ContainsKey(match.Id))
            {
                OneOnOneData[match.Id] = new OneOnOneInfo(match.Id);     
            }

            OneOnOneData[match.Id].matchStatus = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(match.Id);
        }
        


        // The loop above gives every current match an entry, so the indexer below always finds
        // one.
        var matches = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.FindAll(t => t.Id == id);
        if (matches != null && matches.Count > 0)
        {
            for (int i = 0; i < matches.Count; i++)
            {
                OneOnOneData[matches[i].Id].opponentName = name;
            }    
        }
        
    }
    // Function to be called upon response completion
    public void OnGetTickerDataCompleted(string matchID, FetchPlayerInfoRequest request)
    {
        try
        {
            int matchCount = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count;
            if (matchCount > 0)
            {
                if (request.ResponsePlayer != null)
                {
                    UpdateMatchData(matchID, request.ResponsePlayer.Name);
                }

                string str = string.Empty;
                string ol = string.Empty;
                foreach (var vdat in OneOnOneData)
                {
                    // A separator goes between two non-empty messages unless the text so far
                    // already ends in a space. Messages "A" then "B" give "A", 40 spaces, then
                    // "B"; an entry with empty text adds nothing.
                    if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(vdat.Value.TickerText) && str.Last() != ' ')
                    {
                        str += MatchSeparator;
                    }

                    ol = vdat.Value.TickerText;
                    str += ol;

                    // An entry with no text and no opponent name is re-requested at most twice:
                    // ResendCount values 1 and 2 send a request, and 3 or more skip. The counter
                    // lives on the entry, so it restarts only when UpdateMatchData creates a new
                    // entry for that match.
                    if (string.IsNullOrEmpty(ol))
                    {
                        if(!vdat.Value.IsOpponentValid)
                            {
                            vdat.Value.ResendCount++;
                            if (vdat.Value.ResendCount > 2)
                            {
                                continue;
                            }

                            UpdateOneOnOneTicker(string.Empty, vdat.Value.matchID);
                        }
                        
                        
                    }
                }

                // Falls back to the compete prompt when no entry produced any text.
                if (string.IsNullOrEmpty(str))
                {
                    OneOnOneTickerText.Value = TickerMessages.OneOnOneCompete;
                }
                else
                {
                    OneOnOneTickerText.Value = str;
                }
            }
            else
            {
                ClearMatchData();
            }
        }
        catch
        {
            Debug.LogError("One On One ticker exception");
        }
        OneOnOneTickerText.IsActive = NFtueManager.Instance.AllowVersus;
    }

    /// <summary>
    /// Appends msg after a separator unless the line already contains it, so repeating a message
    /// adds nothing. The appended text lasts until the next assignment rebuilds the line.
    /// </summary>
    public void UpdateOneOnOneCustom(string msg)
    {
        if (!isInit) return;
        if (!OneOnOneTickerText.Value.Contains(msg))
        {
            OneOnOneTickerText.Value += MatchSeparator + msg;
        }
        Debug.Log("<color=red>checked!!</color>");
        OneOnOneTickerText.IsActive = NFtueManager.Instance.AllowVersus;
    }

    /// <summary>
    /// Per-match ticker state: result strings, points, opponent name and status. TickerText turns
    /// it into one sentence, and Deserialize can parse it back from its ToString form.
    /// </summary>
    [Serializable]
    public class OneOnOneInfo
    {
        public string matchID;
        public string score = string.Empty;
        public string fromParForLevel = string.Empty;
        public int points;
        public string opponentName = string.Empty;
        public TurnBasedMatchManager.MatchState matchStatus;
        public bool isMultipleHoles;
        /// <summary>
        /// Retry counter for OnGetTickerDataCompleted. It is not part of ToString or Deserialize,
        /// so every new instance starts at 0.
        /// </summary>
        [NonSerialized]
        public int ResendCount;

        public OneOnOneInfo(string matchID)
        {
            this.matchID = matchID;
        }

        public OneOnOneInfo()
        {
            
        }

        /// <summary>
        /// Hidden when the score already contains the from-par text or the match covered several
        /// holes. An empty fromParForLevel is contained in every string, so it hides the score too.
        /// </summary>
        public string Score
        {
            get
            {
                if (score.Contains(fromParForLevel) || isMultipleHoles)
                {
                    return string.Empty;
                }
                return score;
            }
        }

        /// <summary>
        /// Wrapped in parentheses only when Score is shown. Score "Birdie" with "-1" reads
        /// "Birdie(-1)"; score "-1" with "-1" hides Score and reads "-1".
        /// </summary>
        public string FromParForLevel
        {
            get
            {
                return string.IsNullOrEmpty(Score) == false ? "(" + fromParForLevel + ")" : fromParForLevel;
            }
        }

        /// <summary>
        /// Looks up the live match by id on every read and returns the localized name of its game
        /// type.
        /// </summary>
        public string ChallengeName
        {
            get
            {
                var match = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Find(t => t.Id == matchID);
                var gameType = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId);
                return Localization.Get(gameType.GameNameId);
            }
        }

        public void SetValue(int points, string fromParForLevel)
        {
            this.points = points;
            this.fromParForLevel = fromParForLevel;
        }

        /// <summary>
        /// Spaces are stripped only from scores that contain a plus, so "+ 2" becomes "+2".
        /// </summary>
        public void SetValue(string score)
        {
            if (score.Contains("+"))
            {
                score = score.Replace(" ",string.Empty);
            }
            this.score = score;
        }
        
        /// <summary>
        /// Both strings are needed for the score-bearing messages. Without them, TickerText uses
        /// the forfeit wording, or nothing for a completed game.
        /// </summary>
        public bool IsResultValid
        {
            get
            {
                return !(string.IsNullOrEmpty(score) || string.IsNullOrEmpty(fromParForLevel));
            }
        }

        public bool IsOpponentValid
        {
            get
            {
                return !string.IsNullOrEmpty(opponentName);
            }
        }
        
        /// <summary>
        /// Empty until the opponent name is known, which is what makes OnGetTickerDataCompleted
        /// re-request the entry. The placeholders are {0} opponent, {1} Score, {2} FromParForLevel,
        /// {3} points and {4} challenge name. States not listed below give empty text.
        /// </summary>
        public string TickerText
        {
            get
            {
                string str = string.Empty;
            
                if (IsOpponentValid)
                {
                    switch (matchStatus)
                    {
                        case TurnBasedMatchManager.MatchState.IAmInvited:
                            if (IsOpponentValid)
                            {
                                str = string.Format(TickerMessages.OneOnOneInvite, opponentName);
                            }
                            break;
                        
                        case TurnBasedMatchManager.MatchState.MyTurn:
                            if (IsOpponentValid)
                            {
                                str = string.Format(TickerMessages.OneOnOneTurn, opponentName);    
                            }
                            break;
                        // The player leaving or timing out counts as a loss. The result message is
                        // used when both result strings exist, and the forfeit message otherwise.
                        case TurnBasedMatchManager.MatchState.ILeft:
                        case TurnBasedMatchManager.MatchState.ITimedOut:
                            if (IsResultValid)
                            {
                                str = string.Format(TickerMessages.OneOnOneLose, opponentName, Score, FromParForLevel, points, ChallengeName);    
                            }
                            else
                            {
                                str = string.Format(TickerMessages.OneOnOneLoseByForfeit, opponentName, ChallengeName);
                            }

                            break;
                        
                        case TurnBasedMatchManager.MatchState.OpponentLeft:
                        case TurnBasedMatchManager.MatchState.OpponentTimedOut:
                            if (IsResultValid)
                            {
                                str = string.Format(TickerMessages.OneOnOneWin, opponentName, Score, FromParForLevel, points, ChallengeName);    
                            }
                            else
                            {
                                str = string.Format(TickerMessages.OneOnOneWinByForfeit, opponentName, ChallengeName);
                            }
                            break;
                        
                        // A finished game shows nothing without both result strings. With them,
                        // the outcome comes from the match manager, and any outcome other than
                        // tied, winning or losing also yields empty text.
                        case TurnBasedMatchManager.MatchState.GameComplete:
                            if (IsResultValid)
                            {
                                switch (UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(matchID))
                                {
                                    case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
                                        str = string.Format(TickerMessages.OneOnOneTied, opponentName, Score, FromParForLevel, points, ChallengeName);
                                        break;
                                    case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
                                        str = string.Format(TickerMessages.OneOnOneWin, opponentName, Score, FromParForLevel, points, ChallengeName);   
                                        break;
                                    case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
                                        str = string.Format(TickerMessages.OneOnOneLose, opponentName, Score, FromParForLevel, points, ChallengeName);   
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        
                        default:
                            break;
                    }
                }

                return str;
            }
        }

        public override string ToString()
        {
            // Seven comma-separated fields with the status as an int; Deserialize reads the same
            // order. Only the opponent name may contain a comma; Deserialize takes it from the middle.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", matchID, score, fromParForLevel, points, opponentName, (int)matchStatus, isMultipleHoles.ToString());
        }

        /// <summary>
        /// For example, "m1,+2,-1,300,A,B,5,False" splits into 8 parts. The name takes 8 - 6 = 2
        /// parts starting at index 4 and is rejoined as "A,B"; the status is 5 and the flag false.
        /// Fewer than six parts, or a points, status or flag field that does not parse, makes it
        /// throw.
        /// </summary>
        public void Deserialize(string str)
        {
            var split = str.Split(new char[] { ',' });
            matchID = split[0];
            score = split[1];
            fromParForLevel = split[2];
            points = int.Parse(split[3]);
            opponentName = string.Join(",", split, 4, split.Length - 6);
            matchStatus = (TurnBasedMatchManager.MatchState)int.Parse(split[split.Length - 2]);
            isMultipleHoles = bool.Parse(split[split.Length - 1]);
        }
    }

    public enum DailyState
    {
        None,
        Progress
    }

    /// <summary>
    /// Chooses the dailies message by calling UpdateDailies repeatedly, so the last call made in
    /// this pass decides what is shown. The line is hidden when dailies are not allowed. With no
    /// dailies loaded, it only logs and leaves the line unchanged.
    /// </summary>
    public void SetDailyData()
    {
        if (!isInit)
        {
            return;
        }

        if (NFtueManager.Instance.AllowDaily)
        {
            string gFact = string.Empty;

            Debug.Log(UnityService<DailyManager>.Instance.Dailies != null ? UnityService<DailyManager>.Instance.Dailies.Count : 0);
            if (UnityService<DailyManager>.Instance.Dailies != null && UnityService<DailyManager>.Instance.Dailies.Count > 0)
            {
                // With nothing completed yet, the pass starts from the new-daily message and lets
                // each in-progress daily upgrade it. A current daily gives the up-to-date score; a
                // past one gives the new-daily score.
                if (UnityService<DailyManager>.Instance.LastCompletedDaily == null)
                {
                    DailiesTickerText.IsActive = true;
                    UpdateDailies(false, false);

                    for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
                    {
                        var daily = UnityService<DailyManager>.Instance.Dailies[i];
                        if (daily.CurrentState == Daily.State.InProgress)
                        {
                            if (daily.GetTimeState() == Daily.TimeState.Current)
                            {
                                UpdateDailies(true, true);
                            }
                            else if (daily.GetTimeState() == Daily.TimeState.Past)
                            {
                                UpdateDailies(true, false);
                            }
                        }
                    }
                }
                else
                {
                    DailiesTickerText.IsActive = true;
                    var last = UnityService<DailyManager>.Instance.LastCompletedDaily;

                    for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
                    {
                        var daily = UnityService<DailyManager>.Instance.Dailies[i];
                        if (daily.CurrentState == Daily.State.InProgress)
                        {
                            if (daily.GetTimeState() == Daily.TimeState.Current)
                            {
                                UpdateDailies(true, true);
                            }
                            else if (daily.GetTimeState() == Daily.TimeState.Past)
                            {
                                if (daily.CurrentPlayerScore == 0)
                                {
                                    UpdateDailies(true, false);
                                }
                                else
                                {
                                    UpdateDailies(true, false);
                                }
                            }
                        }
                    }



                    // Second pass in list order. A completed current or past daily sets the
                    // up-to-date score, and an unfinished one marks Progress. A future daily gives
                    // the up-to-date message only if no unfinished daily came before it in this
                    // pass.
                    for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
                    {
                        var daily = UnityService<DailyManager>.Instance.Dailies[i];

                        if ((daily.GetTimeState() == Daily.TimeState.Current || daily.GetTimeState() == Daily.TimeState.Past))
                        {
                            if (daily.CurrentState != Daily.State.Completed)
                            {
                                curDailyState = DailyState.Progress;
                                if (curDailyState == DailyState.None)
                                {
                                    Debug.Log("second time");
                                    UpdateDailies(false, false);
                                }
                            }
                            else if (daily.CurrentState == Daily.State.Completed)
                            {
                                if (i + 1 < UnityService<DailyManager>.Instance.Dailies.Count)
                                {
                                    var dailyNext = UnityService<DailyManager>.Instance.Dailies[i + 1];
                                    UpdateDailies(true, true);
                                    if (dailyNext.GetTimeState() == Daily.TimeState.Future)
                                    {
                                        UpdateDailies(true, true);
                                    }
                                }
                                else
                                {
                                    UpdateDailies(true, true);
                                }
                            }
                        }
                        else if (daily.GetTimeState() == Daily.TimeState.Future && curDailyState == DailyState.None && string.IsNullOrEmpty(gFact))
                        {
                            UpdateDailies(false, true);
                            Debug.LogError(" Daily is up to date....." + i);
                        }

                    }

                    // Reset so that the next call's second pass starts without the Progress
                    // marker.
                    curDailyState = DailyState.None;
                }
            }
            else
            {
                Debug.Log("<color=red> Missed condition </color>");
            }
        }
        else
        {
            DailiesTickerText.IsActive = false;
        }
    }

    /// <summary>
    /// Formats the remaining weekly time. More than one day gives "N days". Exactly one day gives
    /// the hours or minutes left on the last daily, or "1 day" when there is none. Zero or less
    /// gives an empty string.
    /// </summary>
    private string GetWeeklyTimer()
    {
        String strRemainingTime = string.Empty;
        int remainingDays = UnityService<DailyManager>.Instance.GetRemainingDays();

        if (remainingDays > 1)
        {
            strRemainingTime = remainingDays + " " + Localization.Get("id_time_days");
        }
        else if (remainingDays == 1)
        {
            Daily daily = UnityService<DailyManager>.Instance.LastDaily;
            if (daily != null)
            {
                TimeSpan timeSpan = daily.GetRemainingTime();
                // Hours is the hour component of the span, so 5 h 30 min gives TotalHours 5.5 and
                // prints "5 hours". At one hour or less, TotalMinutes is printed as a float and
                // may show a fraction, such as 30.5.
                if (timeSpan.TotalHours > 1)
                {
                    strRemainingTime = timeSpan.Hours + " " + Localization.Get("id_time_hours");
                }
                else
                {
                    strRemainingTime = (float)timeSpan.TotalMinutes + " " + Localization.Get("id_time_minutes");
                }
            }
            else
            {
                strRemainingTime = remainingDays + " " + Localization.Get("id_time_day");
            }
        }
        else
        {
            strRemainingTime = string.Empty;
        }
        return strRemainingTime;
    }
}

/// <summary>
/// Format templates for the ticker lines. Placeholder numbers must match the argument order at each
/// string.Format call; DailyScore takes the time first, while NewDailyScore takes the score first.
/// </summary>
public class TickerMessages
{
    public const string HoleInCourse = "You are on hole {0} in {1}. ";
    public const string NextLockedCourse = "You have completed {0}! Give {1} a try.";
    public const string AllCourseComplete = "Your current score in {0} is {1}, improve it now by replaying some holes!";
    public const string OneOnOneCompete = "Challenge other players in competitive play and win big!";
    public const string OneOnOneWin = "You beat {0} with a {1}{2} and a score of {3} in the {4} Challenge!";
    public const string OneOnOneTied = "You tied {0} with a {1}{2} and a score of {3} in the {4} Challenge!";
    public const string OneOnOneLose = "{0} beat your {1}{2} and score of {3} in the {4} Challenge!";
    public const string OneOnOneTurn = "It's your turn to play against {0}";
    public const string OneOnOneInvite = "{0} has challenged you to a Friendly Game!";
    public const string OneOnOneWinByForfeit = "You beat {0} by forfeit in the {1}!";
    public const string OneOnOneLoseByForfeit = "You lost by forfeit against {0} in the {1} !";
    public const string NewDailyAvailable = "A New Daily Challenge is available.";
    public const string DailyScore = "The Daily Challenge ends in {0} . Your current score is {1}.";
    public const string NewDailyScore = "A new Daily is available. Your current score is {0}. The Daily challenge ends in {1}.";
    public const string DailyComplete = "Good job! You've completed all the Dailies! Play again to improve your score";
}
