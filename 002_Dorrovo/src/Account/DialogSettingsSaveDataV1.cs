/*
 * Saved dialog text speed, defaulting to 0.3 like AccountProvider.
 */
namespace Dorrovo.Account
{
    [System.Serializable]
    public sealed class DialogSettingsSaveDataV1
    {
        public float TextSpeed = 0.3f; // Базовая скорость поумолчанию
    }
}
