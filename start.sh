#!/usr/bin/env bash
# Starts the site stand-in (stubs/server) unless it is up already, then builds the program and starts
# it with its settings pointed at the stand-in, logged in as a member of stubs/server/data.json.
# Usage: ./start.sh [uid key pass]   (default: Anna)
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
up() { (echo > "/dev/tcp/127.0.0.1/$PORT") 2> /dev/null; }
if ! up; then
  (cd stubs/server && { [ -d node_modules ] || npm ci --no-audit --no-fund; } && PORT=$PORT exec node server.js) &
  trap "kill $! 2> /dev/null" EXIT
  until up; do sleep 0.2; done
fi
dotnet build src/Soltanor.com.csproj -v q -nologo
exe=$PWD/src/bin/Debug/net48/Soltanor.com.exe
# Mono reads user settings only from the user's user.config, in a folder named after the program's path.
config=~/.local/share/Soltanor.com/Soltanor.com.exe_Url_$(printf %s "file://$exe" | sha1sum | cut -c1-40)/user.config
mkdir -p "$(dirname "$config")"
cp src/App.config "$config"
for setting in "site=http://127.0.0.1:$PORT/" "uid=${1:-1}" "key=${2:-k1}" "pass=${3:-anna-pass}"; do
  sed -i "/name=\"${setting%%=*}\"/{n;s|<value.*|<value>${setting#*=}</value>|}" "$config"
done
mono "$exe"
