// Stand-in for Acr.UserDialogs: a confirm dialog shown on the device's screen, answered by the user's tap.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }

    public class ConfirmDialog
    {
        private readonly TaskCompletionSource<bool> _answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public string Message { get; set; }

        public string Title { get; set; }

        public string OkText { get; set; }

        public string CancelText { get; set; }

        public Task<bool> Answered => _answer.Task;

        /// <summary>
        /// The user tapped the OK (true) or cancel (false) button; the dialog closes.
        /// </summary>
        public void Answer(bool ok)
        {
            UserDialogs.Showing = null;
            _answer.TrySetResult(ok);
        }
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public static object Host { get; private set; }

        /// <summary>
        /// The dialog now on the screen, or null.
        /// </summary>
        public static ConfirmDialog Showing { get; internal set; }

        public static void Init(object activity)
        {
            Host = activity;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var dialog = new ConfirmDialog { Message = message, Title = title, OkText = okText ?? "OK", CancelText = cancelText ?? "Cancel" };
            Showing = dialog;
            return dialog.Answered;
        }
    }
}
