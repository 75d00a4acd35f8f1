/*
 * Keeps the session in Xamarin.Essentials Preferences, where an id of 0 means it was never set.
 * ServerUrl reads the GARVONIA_SERVER_URL environment variable first, then the stored preference,
 * then the built-in default.
 */
using System;
using Xamarin.Essentials;

namespace Garvonia.Services
{
    /// <summary>Where the server is, and the session kept on the phone.</summary>
    public static class Settings
    {
        public static string ServerUrl =>
            Environment.GetEnvironmentVariable("GARVONIA_SERVER_URL") ?? Preferences.Get("ServerUrl", "http://127.0.0.1:5080/");

        public static int IdCliente
        {
            get => Preferences.Get("IdCliente", 0);
            set => Preferences.Set("IdCliente", value);
        }

        public static int IdNegozio
        {
            get => Preferences.Get("IdNegozio", 0);
            set => Preferences.Set("IdNegozio", value);
        }
    }
}
