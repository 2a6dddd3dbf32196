#!/usr/bin/env bash
# Builds the library and runs all tests under Mono.
set -eu
cd "$(dirname "$0")"

dotnet build tests/Program.Tests.csproj
dotnet test tests/Program.Tests.csproj --no-build
