/*
 * Takes the "units" object nested under "deck" in the given parameters and wraps it in a
 * UnitsInDeck, exposed read-only as units.
 */
using System;
using Model.Config;
using NorleTia;
using Object = System.Object;

namespace Model.Impl.Config
{
    public sealed class DeckConfig : IDeckConfig
    {
	    public DeckConfig(IObject parameters)
	    {
		    var deckObj = parameters.GetObject("deck");
		    var unitsObj = deckObj.GetObject("units");
		    units = new UnitsInDeck(unitsObj);
	    }

	    public IUnitsInDeck units { get; private set; }
    }
}
