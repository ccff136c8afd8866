/*
 * Loads the game's reference data from the server for the session. UpdateCatalog sends one request
 * each for units, factions, arenas, chest prototypes, effects and messages, each run as its own
 * coroutine whose callback fills one array. It then waits for chest prototypes, builds the puzzle
 * and journey collections, and waits until isReady holds. Callers run UpdateCatalog as a coroutine
 * and read the arrays afterward; calling it again once ready throws.
 */
using System;
using System.Collections;
using Model.Chest;
using Model.Impl.Chest;
using Model.Impl.Journey;
using Model.Impl.Puzzles;
using Model.Journey;
using Model.Puzzles;
using NorleTia;

namespace Model.Impl.Catalog
{
    public class EntitiesCatalog : ICatalog
    {
        /// <summary>
        /// Supplies the communicator and user info that each request is sent with.
        /// </summary>
        private readonly IGameModel _model;

        public EntitiesCatalog(IGameModel model)
        {
            _model = model;
        }

        public IUnitInfo[] units { get; private set; }
        public IFaction[] factions { get; private set; }
        public IArena[] arenas { get; private set; }
        public IChestPrototype[] chestPrototypes { get; private set; }
        public IPuzzlesCollection puzzlesCollection { get; private set; }
        public IEffectInfo[] effects { get; private set; }
        public IUnitMessage[] messages { get; private set; }
        public IJourneyCollection journeyCollection { get; private set; }

        public IEnumerator UpdateCatalog()
        {
            // On a first call the null units short-circuit isReady, so puzzlesCollection is not
            // read before it exists.
            if (isReady)
            {
                throw new InvalidOperationException("Catalogue should be constant during session!");
            }

            // Cleared so that each field reads null until its own reply is parsed, which the waits
            // below rely on.
            units = null;
            factions = null;
            arenas = null;
            chestPrototypes = null;
            puzzlesCollection = null;
            journeyCollection = null;
            effects = null;
            messages = null;

            UpdateUnitsCatalog();
            UpdateFactionsCatalog();
            UpdateArenasCatalog();
            UpdateChestsCatalog();
            UpdateEffectsCatalog();
            UpdateMessagesCatalogue();

            // Polled on each step of the enclosing coroutine; puzzles start only after this, so
            // the catalog handed to them already holds chest prototypes.
            while (chestPrototypes == null)
            {
                yield return null;
            }

            UpdatePuzzleCollection();
            UpdateJourneyCollection();

            // Effects and messages are not part of isReady, so this loop can end while those two
            // arrays are still null.
            while (!isReady)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so the two collections are read only after all four
        /// arrays are set.
        /// </summary>
        public bool isReady
        {
            get { return units != null 
                && factions != null 
                && arenas != null 
                && chestPrototypes != null 
                && puzzlesCollection.isReady
                && journeyCollection.isReady; }
        }

        private void UpdateMessagesCatalogue()
        {
            // SendMessage returns an enumerator built from the user info, the request name, a
            // second name, null arguments and the parse callback; CoroutineHelper.Start runs it,
            // and the other SendMessage-based updates below follow the same pattern.
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.messages",
                "client.dictionary.messages",
                null,
                ParseMessagesCatalogue);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void ParseMessagesCatalogue(ObjectOrArray obj)
        {
            // Each dictionary payload carries its entries under "list", parsed one element at a
            // time into the matching model type.
            var arr = obj.GetArray("list");
            messages = arr.ParseAsArray(x => new UnitMessage(x));
        }

        private void UpdateChestsCatalog()
        {
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.chest",
                "client.dictionary.chest",
                null,
                ParseAndSetChestsCatalog);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void ParseAndSetChestsCatalog(ObjectOrArray obj)
        {
            var arr = obj.GetArray("list");
            chestPrototypes = arr.ParseAsArray(x => new ChestPrototype(x));
        }

        private void UpdatePuzzleCollection()
        {
            // The collection is assigned before RequestData so isReady can read it while its data
            // is still loading.
            var puzzleCollection = new PuzzlesCollection(_model.communicator, this) {};
            puzzlesCollection = puzzleCollection;
            puzzleCollection.RequestData();
        }


        private void UpdateJourneyCollection()
        {
            var journeyCollection = new JourneyCollection(_model.communicator) {};
            this.journeyCollection = journeyCollection;
            journeyCollection.RequestData();
        }

        private void UpdateUnitsCatalog()
        {
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.unit",
                "client.dictionary.units",
                null,
                ParseAndSetUnitsCatalog);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void UpdateFactionsCatalog()
        {
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.faction",
                "client.dictionary.factions",
                null,
                ParseAndSetFactionsCatalog);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void UpdateArenasCatalog()
        {
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.arena",
                "client.dictionary.arena",
                null,
                ParseAndSetArenasCatalog);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void UpdateEffectsCatalog()
        {
            var updatingCoroutine = _model.communicator.SendMessage(
                _model.userInfo,
                "dictionary.effect",
                "client.dictionary.effect",
                null,
                ParseAndSetEffectsCatalog);
            CoroutineHelper.Start(updatingCoroutine);
        }

        private void ParseAndSetEffectsCatalog(ObjectOrArray obj)
        {
            var arr = obj.GetArray("list");
            effects = arr.ParseAsArray(x => new EffectInfo(x));
        }

        private void ParseAndSetArenasCatalog(ObjectOrArray obj)
        {
            var arr = obj.GetArray("list");
            arenas = arr.ParseAsArray(x => new Impl.Catalog.Arena(x));
        }

        private void ParseAndSetFactionsCatalog(ObjectOrArray obj)
        {
            var arr = obj.GetArray("list");

            factions = arr.ParseAsArray(x => new Faction(x));
        }

        private void ParseAndSetUnitsCatalog(ObjectOrArray obj)
        {
            var arr = obj.GetArray("list");

            units = arr.ParseAsArray(x => new UnitInfo(x));
        }
    }
}
