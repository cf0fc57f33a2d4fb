/*
 * Resolves a named dictionary element to an IMWPluginDictionaryID, then reads and writes it
 * through that ID; every member returns bool, and the generic ones accept only value types.
 */
namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// A plugin's read and write access to the middleware's data dictionary.
    /// </summary>
    public interface IMWPluginDataDictionaryAccess
    {
        /// <summary>
        /// The only member here that yields an ID, which the other five members take.
        /// </summary>
        bool GetDictionaryID(string dictionaryElement, out IMWPluginDictionaryID dictionaryId);

        bool ReadStringArray(IMWPluginDictionaryID dictionaryId, out string[] values);

        bool ReadValue<T>(IMWPluginDictionaryID dictionaryId, out T value) where T : struct;

        bool ReadArrayValues<T>(IMWPluginDictionaryID dictionaryId, out T[] value) where T : struct;

        bool WriteValue<T>(IMWPluginDictionaryID dictionaryId, T value) where T : struct;

        bool WriteArrayValue<T>(IMWPluginDictionaryID dictionaryId, object value) where T : struct;
    }
}
