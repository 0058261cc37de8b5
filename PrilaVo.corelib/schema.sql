-- The tables of the update program (UpdateManager).

-- An application's update files.
CREATE TABLE IF NOT EXISTS application_update_files (
    application_name text NOT NULL,
    file_name text NOT NULL,
    file_data bytea NOT NULL
);

-- The messages to the server (DBMethods.SendMessageToServer).
CREATE TABLE IF NOT EXISTS server_messages (
    sender_id text NOT NULL,
    receiver_id text NOT NULL,
    message_type integer NOT NULL,
    message_text text NOT NULL,
    attachment bytea
);
