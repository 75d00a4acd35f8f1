using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Garvonia.Helpers;
using Garvonia.Models;
using Xamarin.Essentials;

namespace Garvonia.Services
{
    public interface ICarrelloService
    {
        /// <summary>The lines of the chosen shop's cart.</summary>
        List<RigaCarrello> Righe { get; }

        /// <summary>The "pagamento merce" chosen last (its description), or null.</summary>
        string Pagamento { get; set; }

        /// <summary>Puts the product into the cart with that quantity (a line per product); 0 takes its line out.</summary>
        void Metti(Articolo articolo, int quantita);

        void Salva(List<RigaCarrello> righe);

        void Svuota();

        /// <summary>The "pagamento merce" options, the one chosen last highlighted.</summary>
        List<Ordinamento> OpzioniPagamento();
    }

    /// <summary>The cart of the chosen shop, kept in Preferences so it survives a restart.</summary>
    public class CarrelloService : ICarrelloService
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        static string Chiave => "Carrello" + Settings.IdNegozio;

        public List<RigaCarrello> Righe => JsonSerializer.Deserialize<List<RigaCarrello>>(Preferences.Get(Chiave, "[]"), Json);

        public string Pagamento
        {
            get => Preferences.Get(Chiave + "Pagamento", null);
            set => Preferences.Set(Chiave + "Pagamento", value);
        }

        public void Metti(Articolo articolo, int quantita)
        {
            var righe = Righe;
            var riga = righe.Find(r => r.IdArticolo == articolo.Id);
            if (riga == null)
                righe.Add(riga = new RigaCarrello { IdArticolo = articolo.Id, Descrizione = articolo.Descrizione, Immagine = articolo.Immagine });
            riga.Prezzo = articolo.Prezzo;
            riga.Quantita = quantita;
            if (quantita == 0)
                righe.Remove(riga);
            Salva(righe);
        }

        public void Salva(List<RigaCarrello> righe) => Preferences.Set(Chiave, JsonSerializer.Serialize(righe, Json));

        public void Svuota() => Preferences.Remove(Chiave);

        public List<Ordinamento> OpzioniPagamento()
        {
            var opzioni = new[] { "PagamentoInNegozio", "PagamentoAllaConsegna" }.Select(k => new Ordinamento { descrizione = Traduzioni.Get(k) }).ToList();
            Ordinamento.Scegli(opzioni, opzioni.Find(o => o.descrizione == Pagamento));
            return opzioni;
        }
    }
}
