/*
 * Holds one JSON object created with the instance; GetData returns that same object each time, so
 * callers share and mutate it.
 */
namespace Model
{
    public sealed class SpellInfo
    {
        public SpellInfo ( )
        {
        }

        [JetBrains.Annotations.NotNull]
        public NorleTia.IObject GetData ( )
        {
            return this._data;
        }

        private readonly NorleTia.IObject _data = new NorleTia.JSON.JsonObject ();
    }
}
