namespace Entities.SAINTEntities
{
    public class SAESTAEntity
    {
        public string CodEsta { get; set; }
        public string CodUsua { get; set; }
        public string Descrip { get; set; }
    }
}
