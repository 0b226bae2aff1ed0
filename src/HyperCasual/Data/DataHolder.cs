/*
 * Shares one TuningData through a static field, null until something assigns it.
 */
namespace HyperCasual.Data
{
    public static class DataHolder
    {
        public static TuningData Data;
    }
}
