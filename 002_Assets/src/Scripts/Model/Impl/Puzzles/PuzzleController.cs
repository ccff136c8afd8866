/*
 * Runs the puzzle (tutorial) flow against the server. RequestData fetches the per-puzzle progress
 * and unlock timer. StartPuzzle asks the server to start a puzzle, and the reply is parsed into a
 * colour field plus an optional hint path and handed out through OnPuzzleStarted. SendPuzzleSolved
 * reports a result, and the reply raises OnPuzzleComplete. Whether the hint was used is kept on
 * the device only, in PlayerPrefs. The static fields carry the last started puzzle id and the last
 * step count to other code.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using NorleTia.JSON;
using M3;
using Model.Puzzles;
using Networking;
using UnityEngine;

namespace Model.Impl.Puzzles
{
    public class PuzzleController : IPuzzleController
    {
        /// <summary>
        /// Format pattern for the hint-used key; puzzle 7 gives "hintWasUsed7".
        /// </summary>
        private const string HINT_USED_KEY = "hintWasUsed{0}";
        /// <summary>
        /// Static and so shared by every instance; only StartPuzzle sets it.
        /// </summary>
        public static int currentPuzzleId;
        /// <summary>
        /// Static; only SendPuzzleSolved sets it, before the request is sent.
        /// </summary>
        public static int lastPuzzleStepsMade;

        private IPuzzleProgress[] _progresses;
        private readonly ICommunicator _communicator;
        private float _secondsToUnlock;
        private DateTime _lastUpdateDataTime;

        public PuzzleController(ICommunicator communicator)
        {
            isReady = false;
            JsonRpcNotificationsHandler handler = new JsonRpcNotificationsHandler();
            handler.On("client.user.tutorial.start", PuzzleStartHandler);
            handler.On("client.user.tutorial.finish", PuzzleCompleteHandler);
            handler.On("client.user.tutorial.progress", PuzzleProgressHandler);
            _communicator = communicator;
            _communicator.Subscribe(handler);
        }

        public bool isReady { get; private set; }

        public bool CheckIfHintWasUsed(int puzzleId)
        {
            // The HasKey check makes a puzzle with no stored key read as not used; any stored
            // value other than 1 also reads as false.
            return PlayerPrefs.HasKey(string.Format(HINT_USED_KEY, puzzleId)) &&
                   PlayerPrefs.GetInt(string.Format(HINT_USED_KEY, puzzleId)) == 1;
        }

        public void SetHintWasUsed(int puzzleId)
        {
            PlayerPrefs.SetInt(string.Format(HINT_USED_KEY, puzzleId), 1);
            // Raised so views redraw, even though only local prefs changed.
            OnDataUpdate.Fire();
        }

        public event Action OnDataUpdate;
        public event Action<IPuzzleToSolve> OnPuzzleStarted;
        public event Action<IPuzzleCompletionInfo> OnPuzzleComplete;

        public void SendPuzzleSolved(int id, int stepsMade, bool isHintUsed)
        {
            IObject requestObj = new JsonObject();
            requestObj.SetInt64(key: "id", data: id);
            lastPuzzleStepsMade = stepsMade;
            requestObj.SetInt64(key: "stepsMade", data: stepsMade);
            requestObj.SetBoolean("isHintUsed", isHintUsed);
            _communicator.Send(methodName: "user.tutorial.finish", data: requestObj);
        }

        /// <summary>
        /// Call this only after isReady is true, since _progresses is set only by
        /// PuzzleProgressHandler; it returns null when no entry has the id.
        /// </summary>
        public IPuzzleProgress GetPuzzleProgressById(int id)
        {
            foreach (IPuzzleProgress progress in _progresses)
            {
                if (id == progress.id)
                {
                    return progress;
                }
            }
            return null;
        }

        public float GetTimeToUnlockNext()
        {
            // The result is not clamped: with 120 s at the last update and 150 s passed since
            // then, it returns -30.
            float timePassedSinceUpdate = (float)DateTime.UtcNow.Subtract(_lastUpdateDataTime).TotalMilliseconds/1000f;
            float secondsToUnlockNext = _secondsToUnlock - timePassedSinceUpdate;
            return secondsToUnlockNext;
        }

        public void RequestData()
        {
            _communicator.Send("user.tutorial.progress");
        }

        public void StartPuzzle(int id)
        {
            currentPuzzleId = id;
            IObject requestObj = new JsonObject();
            requestObj.SetInt64(key: "id", data: id);
            _communicator.Send(methodName: "user.tutorial.start", data: requestObj);
        }

        public IPuzzleProgress[] GetPuzzlesProgress()
        {
            return _progresses;
        }

        private void PuzzleStartHandler(ObjectOrArray obj)
        {
            OnPuzzleStarted.Fire(ParsePuzzleToSolve(obj.valueAsObject));
        }

        private void PuzzleProgressHandler(ObjectOrArray obj)
        {
            // The timer and the arrival time are stored together, so GetTimeToUnlockNext can
            // subtract the time passed since this moment.
            _secondsToUnlock = obj.valueAsObject.GetFloat("secondsToUnlock");
            IArray progressesCollection = obj.valueAsObject.GetArray("list");
            // An empty list yields an empty array rather than going through the parser.
            _progresses = progressesCollection.Count > 0 ? progressesCollection.ParseAsArray(ParsePuzzleProgress) : new IPuzzleProgress[0];
            isReady = true;
            _lastUpdateDataTime = DateTime.UtcNow;
            OnDataUpdate.Fire();
        }

        private void PuzzleCompleteHandler(ObjectOrArray obj)
        {
            int id = obj.valueAsObject.GetInt("id");
            int chestId = obj.valueAsObject.GetInt("chestId");
            int progress = obj.valueAsObject.GetInt("progress");
            OnPuzzleComplete.Fire(new PuzzleCompletionInfo(id, chestId, progress));
        }

        private static IPuzzleToSolve ParsePuzzleToSolve(IObject obj)
        {
            Colors[,] colors = ParseColors(obj.GetObjectOrArray("field"));
            List<Point> points = new List<Point>();

            IArray hint = obj.GetArray("hint");
            PointsPath path = null;
            // When GetArray yields no hint array, path stays null and the puzzle has no hint.
            if (hint != null)
            {
                IArray steps = obj.GetArray("hint").GetArray(0);
                string type = (obj.GetArray("hint").GetAt(1)).ToString();
                // Element 0 of the hint is a coordinate pair and element 1 its type; Point
                // receives the pair's second value first.
                path = new PointsPath(new Point((int)steps.GetInt64(1), (int)steps.GetInt64(0)), type, false);
            }
                
            return new PuzzleToSolve(colors, points, path);
        }

        private static IPuzzleProgress ParsePuzzleProgress(IObject obj)
        {
            int id = obj.GetInt("id");
            int progress = obj.GetInt("progress");
            bool isLocked = obj.GetBoolean("isLocked");
            bool isFinished = obj.GetBoolean("isFinished");
            return new PuzzleProgress(id, progress, isLocked, isFinished);
        }

        private static Colors[,] ParseColors(ObjectOrArray obj)
        {
            IArray objAsArray = obj.valueAsArray;
            IArray firstArray = objAsArray.GetArray(0);
            // The first dimension comes from the length of the first inner array and the second
            // from the number of inner arrays, so every inner array needs the length of the first.
            Colors[,] colorsArray = new Colors[firstArray.Count, objAsArray.Count];

            for (int i = 0; i < objAsArray.Count; ++i)
            {
                IArray subArray = objAsArray.GetArray(i);

                for (int j = 0; j < subArray.Count; ++j)
                {
                    // Entries arrive as numeric strings; with three inner arrays of five entries,
                    // "2" at inner index 4 of array 1 becomes colorsArray[4, 1] = (Colors)2. Text
                    // that is not a number makes int.Parse throw FormatException.
                    colorsArray[j, i] = (Colors) int.Parse(subArray.GetString(j));
                }
            }
            return colorsArray;
        }
    }
}
