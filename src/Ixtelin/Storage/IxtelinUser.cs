namespace Ixtelin.Storage
{
    public class IxtelinUser
    {
        public string Account { get; set; }
    }
}
