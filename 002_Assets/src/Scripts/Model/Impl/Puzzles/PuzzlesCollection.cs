/*
 * Holds the dictionary of puzzle definitions sent by the server. RequestData asks for it, and the
 * "client.dictionary.tutorial" notification replaces the whole array, resolving each reward chest
 * through the catalogue. Until that first reply, GetPuzzles and GetPuzzleById throw.
 */
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model.Puzzles;
using Networking;

namespace Model.Impl.Puzzles
{
    public class PuzzlesCollection : IPuzzlesCollection
    {
        private readonly ICatalog _catalogue;
        private readonly ICommunicator _communicator;
        [CanBeNull]
        private IPuzzle[] _puzzles;

        public PuzzlesCollection([NotNull] ICommunicator communicator, [NotNull] ICatalog catalogue)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            if (catalogue == null)
                throw new ArgumentNullException("catalogue");

            isReady = false;
            JsonRpcNotificationsHandler handler = new JsonRpcNotificationsHandler();
            handler.On("client.dictionary.tutorial", PuzzlesHandler);
            _communicator = communicator;
            _catalogue = catalogue;
            _communicator.Subscribe(handler);
        }

        public bool isReady { get; private set; }

        public IPuzzle GetPuzzleById(int id)
        {
            // Throws InvalidOperationException both before data arrives and when no puzzle has the
            // id, because First finds no match.
            return GetPuzzles().First(p => p.id == id);
        }

        public IPuzzle[] GetPuzzles()
        {
            if (_puzzles == null)
            {
                throw new InvalidOperationException("Puzzle collection not ready");
            }
            return _puzzles;
        }

        public void RequestData()
        {
            _communicator.Send(methodName: "dictionary.tutorial");
        }

        private void PuzzlesHandler(ObjectOrArray obj)
        {
            IArray puzzlesCollection = obj.valueAsObject.GetArray("list");
            // A later notification replaces the array wholesale; isReady never returns to false.
            _puzzles = puzzlesCollection.ParseAsArray(ParsePuzzle);
            isReady = true;
        }

        private IPuzzle ParsePuzzle(IObject obj)
        {
            int id = obj.GetInt("id");
            int chestId = obj.GetInt("chestId");
            int[] progress = obj.GetIntArray("progress");
            UnitColorDemand[] goal =
                obj.GetArray("goal").ParseAsArray(UnitColorDemand.Parse);
            // The chest is resolved against the catalogue at parse time, and the "progress" array
            // becomes the puzzle's steps.
            return new Puzzle(id, _catalogue.GetChestById(chestId), goal, progress);
        }
    }
}
