namespace USDKDemo
{
    /// <summary>
    /// Kinds of input that InputBox callers name.
    /// </summary>
    public enum DialogInputTypeEnum
    {
        NUMBER_INPUT
    }

    public enum InputBoxType
    {
        TEXT
    }
}
