using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Garvonia.Models;

namespace Garvonia.Services
{
    public interface IApiService
    {
        Task<int> CreaCliente();

        Task<List<Negozio>> GetNegozi();

        Task<Negozio> GetNegozio(int idNegozio);

        Task<List<Prestazione>> GetPrestazioni(int idNegozio);

        Task InviaFeedback(int idCliente, string tipo, string testo);
    }

    /// <summary>The server's API (JSON, camelCase), one method per call.</summary>
    public class ApiService : IApiService
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        readonly HttpClient _http = new HttpClient { BaseAddress = new Uri(Settings.ServerUrl) };

        public async Task<int> CreaCliente()
        {
            var risposta = await _http.PostAsync("api/clienti", null);
            risposta.EnsureSuccessStatusCode();
            return (await risposta.Content.ReadFromJsonAsync<JsonElement>(Json)).GetProperty("id").GetInt32();
        }

        public Task<List<Negozio>> GetNegozi() => _http.GetFromJsonAsync<List<Negozio>>("api/negozi", Json);

        public Task<Negozio> GetNegozio(int idNegozio) => _http.GetFromJsonAsync<Negozio>($"api/negozi/{idNegozio}", Json);

        public Task<List<Prestazione>> GetPrestazioni(int idNegozio) => _http.GetFromJsonAsync<List<Prestazione>>($"api/negozi/{idNegozio}/prestazioni", Json);

        /// <summary>Sends the customer's feedback; a refusal throws with the server's reason.</summary>
        public async Task InviaFeedback(int idCliente, string tipo, string testo)
        {
            var risposta = await _http.PostAsJsonAsync("api/feedback", new { idCliente, tipo, testo }, Json);
            if (!risposta.IsSuccessStatusCode)
                throw new HttpRequestException(await risposta.Content.ReadAsStringAsync());
        }
    }
}
