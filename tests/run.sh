#!/usr/bin/env bash
# Сборка программы, заглушек и тестов; все тесты NUnit под Mono (окнам нужен дисплей: xvfb-run)
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/CryptoToolV3.Tests/CryptoToolV3.Tests.csproj -nologo -v q
export ODBCSYSINI="$PWD/bin/tests"
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" bin/tests/CryptoToolV3.Tests.dll --noresult
