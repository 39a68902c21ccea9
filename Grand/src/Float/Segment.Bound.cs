namespace Grand
{
    public partial struct Segment
    {
        public Boundf Bound
        {
            get { return new Boundf(Start, End); }
        }
    }
}
