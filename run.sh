#!/usr/bin/env bash
# ./run.sh test                                 builds everything and runs the tests
# ./run.sh example PRODUCTCODE [force] [version] builds and starts the example host program
# Both start the registration server stand-in (stubs/RegistrationServer) on 127.0.0.1:$REGISTRATION_PORT and point
# the registration host at it through http_proxy, for that run only.
set -eu
cd "$(dirname "$0")"
port=${REGISTRATION_PORT:-8765}
on_display() { if [ -z "${DISPLAY:-}" ]; then xvfb-run -a "$@"; else "$@"; fi; }
build() {
    for project in "$@" stubs/RegistrationServer/RegistrationServer.csproj; do
        dotnet build "$project"
    done
}
start_server() {
    mono stubs/RegistrationServer/bin/Debug/net48/RegistrationServer.exe "$port" &
    server=$!
    trap 'kill $server 2>/dev/null' EXIT
    for _ in $(seq 50); do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
        sleep 0.2
    done
    # MONO_IOMAP: the code's backslash paths land beside the assembly; MONO_BROWSER_ENGINE: the engine stand-in
    export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit http_proxy="http://127.0.0.1:$port"
}
case "${1:-}" in
    test)
        build tests/Security.Tests.csproj examples/CheckLicense/CheckLicense.csproj
        start_server
        on_display dotnet test tests/Security.Tests.csproj --no-build
        ;;
    example)
        shift
        [ $# -ge 1 ] || { echo "usage: ./run.sh example PRODUCTCODE [force] [version]" >&2; exit 2; }
        build examples/CheckLicense/CheckLicense.csproj
        start_server
        on_display mono examples/CheckLicense/bin/Debug/net48/CheckLicense.exe "$@"
        ;;
    *)
        echo "usage: ./run.sh test | ./run.sh example PRODUCTCODE [force] [version]" >&2
        exit 2
        ;;
esac
