namespace Alnonex.Framework.H5Common
{
    /// <summary>
    /// A full quote of one goods.
    /// </summary>
    public interface IQuoteData
    {
    }

    /// <summary>
    /// A short quote of one goods.
    /// </summary>
    public interface ISimpleQuoteData
    {
    }
}
