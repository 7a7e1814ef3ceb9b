/*
 * One card entry inside CardsResponse.Lista; ItemsViewModel reads only the number, status name,
 * service name, balance, status id and alias.
 */
using System;

namespace TELMEREL.DataWS.DTO
{
    public class ElementoConsultaTarjeta
    {
        /// <summary>
        /// Held as a number, so ItemsViewModel turns it into text with ToString, and any leading
        /// zeros are not kept.
        /// </summary>
        public long NumeroTarjeta { get; set; }
        public Guid ClienteId { get; set; }
        public int CodigoCliente { get; set; }
        public string NombreComercial { get; set; }
        public string NombreTarjetahabiente { get; set; }
        public int EstatusId { get; set; }
        public string NombreEstatus { get; set; }
        public string NombreServicio { get; set; }
        /// <summary>
        /// The registration date arrives as text, unlike the nullable DateTime activation and
        /// deactivation dates.
        /// </summary>
        public string FechaRegistro { get; set; }
        public decimal Monto { get; set; }
        public string CodigoTarjetahabiente { get; set; }
        public string CVV { get; set; }
        public bool PoseeAdicionales { get; set; }
        public string TipoTarjeta { get; set; }
        /// <summary>
        /// Null when the reply carries no deactivation date.
        /// </summary>
        public DateTime? FechaDesactivacion { get; set; }
        public string  DesactivadoPor { get; set; }
        public string AplicacionDesactivacion { get; set; }
        public string CodigoPedido { get; set; }
        public decimal Balance { get; set; }
        public bool Virtual { get; set; }
        public DateTime? FechaActivacion { get; set; }
        public string ActivadoPor { get; set; }
        public string Alias { get; set; }
    }
}
