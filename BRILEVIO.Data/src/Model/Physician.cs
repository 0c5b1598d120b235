/*
 * Plain record of a physician's name parts, code and key; the constructor sets every string to
 * empty so none starts as null, while PhysicianKey stays 0.
 */
namespace BRILEVIO.Data.Model
{
    public class Physician
    {
        public Physician()
        {
            PhysicianFirst = "";
            PhysicianLast = "";
            PhysicianMiddle = "";
            PhysicianSuffix = "";
            PhysicianCode = "";
        }
        public string PhysicianFirst { get; set; }      
        public string PhysicianLast { get; set; }       
        public string PhysicianMiddle { get; set; }
        public string PhysicianSuffix { get; set; }
        public string PhysicianCode { get; set; }
        public int PhysicianKey { get; set; }
    }
}
