#!/usr/bin/env bash
# ./run.sh test                                 builds everything and runs the tests
# ./run.sh example PRODUCTCODE [force] [version] builds and starts the example host program
set -eu
cd "$(dirname "$0")"
on_display() { if [ -z "${DISPLAY:-}" ]; then xvfb-run -a "$@"; else "$@"; fi; }
case "${1:-}" in
    test)
        dotnet build tests/Security.Tests.csproj
        dotnet build examples/CheckLicense/CheckLicense.csproj
        export MONO_IOMAP=all
        on_display dotnet test tests/Security.Tests.csproj --no-build
        ;;
    example)
        shift
        [ $# -ge 1 ] || { echo "usage: ./run.sh example PRODUCTCODE [force] [version]" >&2; exit 2; }
        dotnet build examples/CheckLicense/CheckLicense.csproj
        export MONO_IOMAP=all
        on_display mono examples/CheckLicense/bin/Debug/net48/CheckLicense.exe "$@"
        ;;
    *)
        echo "usage: ./run.sh test | ./run.sh example PRODUCTCODE [force] [version]" >&2
        exit 2
        ;;
esac
