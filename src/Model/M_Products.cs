/*
 * Carries one Products row as GetproductByid fills it; every field keeps its default when no row
 * matched.
 */
namespace EvreTix.Model
{
    public class M_Products
    {
        public int ID { get; set; }
        public string Proname { get; set; }
        public double LinPrice { get; set; }
        public string Proinfo { get; set; }
        public string ProUnit { get; set; }
        public string ProSeller { get; set; }
        public int Stock { get; set; }
    }
}
