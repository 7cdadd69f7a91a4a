/*
 * Carries one CartPros row for B_CartPros.Add.
 */
using System;

namespace EvreTix.Model
{
    public class M_CartPros
    {
        /// <summary>
        /// Matches Cart.id, the row key, not the Cart.Cartid cart number; GetAllMoney joins on
        /// this.
        /// </summary>
        public int CartID { get; set; }
        public int ProID { get; set; }
        public int Pronum { get; set; }
        public double Shijia { get; set; }
        public string Danwei { get; set; }
        public string Proname { get; set; }
        public double AllMoney { get; set; }
        public string Username { get; set; }
        public string Bindpro { get; set; }
        public string ProSeller { get; set; }
        public DateTime Addtime { get; set; }
    }
}
