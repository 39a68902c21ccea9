namespace Grand
{
    /// <summary>
    /// セクションのサイズ縦・横・高さ
    /// </summary>
    class SectionSize
    {

    }
}
