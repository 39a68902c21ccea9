namespace Snow
{
    // Alignment codes of GripPanel.Alignment and AcText.Alignment: bits 0-1 horizontal (0 left,
    // 1 centre, 2 right), bits 2-3 vertical (0 bottom, 1 middle, 2 top).

    public static class EntityAlignment
    {
        public const int MiddleCenter = 5;
    }

    public static class AcTextAlignment
    {
        public const int BottomLeft = 0;
    }
}
