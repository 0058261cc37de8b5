/*
 * Inserts one row into server_messages per call, opening a fresh connection from the static
 * connectionString, which must be assigned before the first call. Parameters are bound by name, a
 * null attachment is stored as SQL NULL, and any exception goes to Log.txt through LogWriter and
 * is swallowed, so a caller learns nothing of a failure.
 */
using System;
using NpgsqlTypes;
using Npgsql;

namespace PrilaVo.corelib.DB
{
    /// <summary>
    /// The database methods of the update program (schema.sql beside the library).
    /// </summary>
    public static class DBMethods
    {
        /// <summary>
        /// Read on every call; nothing in this class assigns it.
        /// </summary>
        public static string connectionString;

        /// <summary>
        /// Sends a message to the server: one row of server_messages. A failure is logged.
        /// </summary>
        public static void SendMessageToServer(string message, string senderID, string receiverID, int messType, byte[] attachment)
        {
            try
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
                using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO server_messages (sender_id, receiver_id, message_type, message_text, attachment) " +
                    "VALUES (@sender_id, @receiver_id, @message_type, @message_text, @attachment)", connection))
                {
                    command.Parameters.AddWithValue("sender_id", senderID);
                    command.Parameters.AddWithValue("receiver_id", receiverID);
                    command.Parameters.AddWithValue("message_type", messType);
                    command.Parameters.AddWithValue("message_text", message);
                    // The cast to object lets ?? pick DBNull.Value for a null array, and the
                    // explicit Bytea type keeps the parameter's type fixed even then.
                    command.Parameters.AddWithValue("attachment", NpgsqlDbType.Bytea, (object)attachment ?? DBNull.Value);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                csAssistantMethods.LogWriter("SendMessageToServer", "The message is not sent", ex.Message);
            }
        }
    }
}
