/*
 * Sends an encrypted request and hands back its answer. On any failure it shows "No connection to
 * server", shuts the application down, then rethrows the original exception to the awaiting
 * caller.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex.Common
{
    public class NetworkHelper
    {
        public static async Task<TAnswer> RequestOrShutdown<TAnswer>(IRequestClientPacket<TAnswer> packet,
            EncryptedMessageSender messageSender)
        {
            try
            {
                return await messageSender.RequestAsync(packet);
            }
            catch (Exception)
            {
                DispatcherHelper.InvokeIfNotSTA(() =>
                    {
                        MessageBox.Show("No connection to server");
                        ApplicationHelper.ShutDown();
                    })
                    .Wait();
                throw;
            }
        }
    }
}
