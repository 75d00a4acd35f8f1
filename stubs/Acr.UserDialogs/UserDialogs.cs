// Stand-in for Acr.UserDialogs: alerts, confirmations and toasts on the console. A confirmation
// reads the answer from standard input (s/y = yes; anything else, or no input, = no).
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        void Toast(string message);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleDialogs();

        class ConsoleDialogs : IUserDialogs
        {
            public Task AlertAsync(string message, string title = null, string okText = null)
            {
                Console.WriteLine($"[{title}] {message}");
                return Task.CompletedTask;
            }

            public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
            {
                Console.WriteLine($"[{title}] {message} ({okText} s/n)");
                var answer = Console.ReadLine()?.Trim().ToLowerInvariant();
                return Task.FromResult(answer == "s" || answer == "y");
            }

            public void Toast(string message) => Console.WriteLine($"[Toast] {message}");
        }
    }
}
