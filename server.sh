# Sourced by test.sh and start.sh: starts the stations' server stand-in on a free port, stops it
# when the script ends, and sets the settings that send the app's requests to it.
server_log=$(mktemp)
dotnet stubs/Server/bin/Debug/net10.0/Server.dll 0 "${LATEST_VERSION:-}" >"$server_log" &
server_pid=$!
trap 'kill $server_pid 2>/dev/null; rm -f "$server_log"' EXIT
until port=$(sed -n 's/^listening on 127.0.0.1:\([0-9]*\).*/\1/p' "$server_log") && [ -n "$port" ]; do
  kill -0 $server_pid 2>/dev/null || { cat "$server_log" >&2; exit 1; }
  sleep 0.2
done
export http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port
export SSL_CERT_FILE=$PWD/stubs/Server/ca.pem
