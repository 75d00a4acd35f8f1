/*
 * Talks to the server over HTTP through one HttpClient, whose base address is read from
 * Settings.ServerUrl once, when the service is created. Reads use GetFromJsonAsync, which throws
 * on a non-success status. Writes post anonymous objects serialized with the Web defaults. Calls
 * whose reply has a single field read it from a JsonElement instead of a model. Ids go in the path
 * and filters in the query string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Garvonia.Models;

namespace Garvonia.Services
{
    /// <summary>
    /// This is the contract the view models use, and App registers ApiService as its single
    /// implementation.
    /// </summary>
    public interface IApiService
    {
        Task<int> CreaCliente();

        Task<List<Negozio>> GetNegozi();

        Task<Negozio> GetNegozio(int idNegozio);

        Task<List<Prestazione>> GetPrestazioni(int idNegozio);

        Task<Punti> GetPunti(int idCliente, int idNegozio);

        Task<List<Premio>> GetPremi(int idNegozio);

        Task<List<PremioCliente>> GetPremiCliente(int idCliente, int idNegozio);

        Task<List<Articolo>> GetArticoli(int idNegozio);

        /// <summary>Sends the order; true when the shop has sent the confirmation e-mail.</summary>
        Task<bool> InviaOrdine(int idNegozio, Ordine ordine);

        Task<List<DocumentoPerElenco>> GetDocumenti(int idCliente);

        Task<Documento> GetDocumento(int idDocumento);

        Task<List<ElementoBlob>> GetCartella(int idCliente, string percorso);

        /// <summary>Where the server gives the file at that path (for the browser).</summary>
        string UrlFile(int idCliente, string percorso);

        Task InviaFeedback(int idCliente, string tipo, string testo);

        Task<List<Disponibilita>> GetDisponibilita(int idNegozio, DateTime data, IEnumerable<int> prestazioni);

        /// <summary>The booking; null when the time was taken in the meantime.</summary>
        Task<Prenotazione> Prenota(int idNegozio, int idCliente, DateTimeOffset dataOra, IEnumerable<int> prestazioni, string note);

        Task<EsitoPeriodica> PrenotaPeriodica(int idNegozio, int idCliente, int frequenzaSettimane, DayOfWeek giorno, TimeSpan ora, IEnumerable<int> prestazioni);

        Task<List<Prenotazione>> GetPrenotazioni(int idCliente);

        Task CancellaPrenotazione(int idPrenotazione);

        Task ListaAttesa(int idNegozio, int idCliente, DateTime data, IEnumerable<int> prestazioni);
    }

    /// <summary>The server's API (JSON, camelCase), one method per call.</summary>
    public class ApiService : IApiService
    {
        /// <summary>
        /// The Web defaults use camelCase property names, match names case-insensitively when
        /// reading, and accept numbers written as strings. One shared instance serves every call.
        /// </summary>
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        /// <summary>
        /// The relative paths below have no leading slash, so they are appended to the base
        /// address. A base URL without a trailing slash would lose its last segment when they are
        /// resolved.
        /// </summary>
        readonly HttpClient _http = new HttpClient { BaseAddress = new Uri(Settings.ServerUrl) };

        public async Task<int> CreaCliente()
        {
            // The request has no body. The reply's "id" is the new customer, and GetProperty
            // throws if that field is missing.
            var risposta = await _http.PostAsync("api/clienti", null);
            risposta.EnsureSuccessStatusCode();
            return (await risposta.Content.ReadFromJsonAsync<JsonElement>(Json)).GetProperty("id").GetInt32();
        }

        public Task<List<Negozio>> GetNegozi() => _http.GetFromJsonAsync<List<Negozio>>("api/negozi", Json);

        public Task<Negozio> GetNegozio(int idNegozio) => _http.GetFromJsonAsync<Negozio>($"api/negozi/{idNegozio}", Json);

        public Task<List<Prestazione>> GetPrestazioni(int idNegozio) => _http.GetFromJsonAsync<List<Prestazione>>($"api/negozi/{idNegozio}/prestazioni", Json);

        /// <summary>
        /// The shop is a query filter on the customer's resource, as in
        /// api/clienti/7/punti?negozio=3.
        /// </summary>
        public Task<Punti> GetPunti(int idCliente, int idNegozio) => _http.GetFromJsonAsync<Punti>($"api/clienti/{idCliente}/punti?negozio={idNegozio}", Json);

        public Task<List<Premio>> GetPremi(int idNegozio) => _http.GetFromJsonAsync<List<Premio>>($"api/negozi/{idNegozio}/premi", Json);

        public Task<List<PremioCliente>> GetPremiCliente(int idCliente, int idNegozio) => _http.GetFromJsonAsync<List<PremioCliente>>($"api/clienti/{idCliente}/premi?negozio={idNegozio}", Json);

        public Task<List<Articolo>> GetArticoli(int idNegozio) => _http.GetFromJsonAsync<List<Articolo>>($"api/negozi/{idNegozio}/articoli", Json);

        public async Task<bool> InviaOrdine(int idNegozio, Ordine ordine)
        {
            var risposta = await _http.PostAsJsonAsync($"api/negozi/{idNegozio}/ordini", ordine, Json);
            risposta.EnsureSuccessStatusCode();
            // A failing status throws before the body is read; otherwise the reply's
            // "emailInviata" boolean is the result.
            return (await risposta.Content.ReadFromJsonAsync<JsonElement>(Json)).GetProperty("emailInviata").GetBoolean();
        }

        public Task<List<DocumentoPerElenco>> GetDocumenti(int idCliente) => _http.GetFromJsonAsync<List<DocumentoPerElenco>>($"api/clienti/{idCliente}/documenti", Json);

        public Task<Documento> GetDocumento(int idDocumento) => _http.GetFromJsonAsync<Documento>($"api/documenti/{idDocumento}", Json);

        public Task<List<ElementoBlob>> GetCartella(int idCliente, string percorso) =>
            _http.GetFromJsonAsync<List<ElementoBlob>>($"api/clienti/{idCliente}/cartelle?percorso={Uri.EscapeDataString(percorso)}", Json);

        public string UrlFile(int idCliente, string percorso) =>
            new Uri(_http.BaseAddress, $"api/clienti/{idCliente}/file?percorso={Uri.EscapeDataString(percorso)}").ToString();

        /// <summary>Sends the customer's feedback; a refusal throws with the server's reason.</summary>
        public async Task InviaFeedback(int idCliente, string tipo, string testo)
        {
            var risposta = await _http.PostAsJsonAsync("api/feedback", new { idCliente, tipo, testo }, Json);
            // Unlike the other writes, a refusal puts the reply's text into the exception message.
            if (!risposta.IsSuccessStatusCode)
                throw new HttpRequestException(await risposta.Content.ReadAsStringAsync());
        }

        public Task<List<Disponibilita>> GetDisponibilita(int idNegozio, DateTime data, IEnumerable<int> prestazioni) =>
            _http.GetFromJsonAsync<List<Disponibilita>>($"api/negozi/{idNegozio}/disponibilita?data={data:yyyy-MM-dd}&prestazioni={string.Join(",", prestazioni)}", Json);

        public async Task<Prenotazione> Prenota(int idNegozio, int idCliente, DateTimeOffset dataOra, IEnumerable<int> prestazioni, string note)
        {
            var risposta = await _http.PostAsJsonAsync($"api/negozi/{idNegozio}/prenotazioni", new { idCliente, dataOra, prestazioni, note }, Json);
            // 409 Conflict is checked before EnsureSuccessStatusCode, so a slot that is already
            // taken returns null instead of throwing. Any other failure throws.
            if (risposta.StatusCode == HttpStatusCode.Conflict)
                return null;
            risposta.EnsureSuccessStatusCode();
            return await risposta.Content.ReadFromJsonAsync<Prenotazione>(Json);
        }

        public async Task<EsitoPeriodica> PrenotaPeriodica(int idNegozio, int idCliente, int frequenzaSettimane, DayOfWeek giorno, TimeSpan ora, IEnumerable<int> prestazioni)
        {
            // No enum converter is set, so giorno is sent as its number, with Sunday as 0.
            var risposta = await _http.PostAsJsonAsync($"api/negozi/{idNegozio}/prenotazioni-periodiche", new { idCliente, frequenzaSettimane, giorno, ora, prestazioni }, Json);
            risposta.EnsureSuccessStatusCode();
            return await risposta.Content.ReadFromJsonAsync<EsitoPeriodica>(Json);
        }

        public Task<List<Prenotazione>> GetPrenotazioni(int idCliente) => _http.GetFromJsonAsync<List<Prenotazione>>($"api/clienti/{idCliente}/prenotazioni", Json);

        /// <summary>
        /// DELETE has no body, and any non-success status throws.
        /// </summary>
        public async Task CancellaPrenotazione(int idPrenotazione) => (await _http.DeleteAsync($"api/prenotazioni/{idPrenotazione}")).EnsureSuccessStatusCode();

        public async Task ListaAttesa(int idNegozio, int idCliente, DateTime data, IEnumerable<int> prestazioni) =>
            (await _http.PostAsJsonAsync($"api/negozi/{idNegozio}/lista-attesa", new { idCliente, data, prestazioni }, Json)).EnsureSuccessStatusCode();
    }
}
