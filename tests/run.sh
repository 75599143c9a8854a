#!/usr/bin/env bash
# End-to-end test of the extraction: builds, runs the README's start command twice on a small tree
# over the same target, and checks what is printed, the target's tree and one copied file; then
# once more after a corpus.txt is removed.
set -u
cd "$(dirname "$0")/.."
pass=0 fail=0
check() { if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1: got [$2], want [$3]"; fi; }
dotnet build src -nologo -v q >/dev/null || { echo "FAIL: build"; echo "0 passed, 1 failed"; exit 1; }
t=$(mktemp -d); trap 'rm -rf "$t"' EXIT
# A and D have corpus.txt; A/B is copied, A/B/C is too deep; E has none, so E/F is never visited.
mkdir -p "$t/Top/A/B/C" "$t/Top/D" "$t/Top/E/F"
for f in A A/B A/B/C D E/F; do echo "text of $f" > "$t/Top/$f/corpus.txt"; done
for run in first second; do
  printed=$(dotnet run --project src -- "$t/Top" "$t/out"); check "$run run exit code" $? 0
  check "$run run prints visited folders" "$(echo "$printed" | LC_ALL=C sort | tr '\n' ' ')" "A A/B D E "
  check "$run run target tree" "$(cd "$t/out" && find . | LC_ALL=C sort | tr '\n' ' ')" \
    ". ./A ./A/B ./A/B/corpus.txt ./A/corpus.txt ./D ./D/corpus.txt "
done
check "copied content" "$(cat "$t/out/A/B/corpus.txt")" "text of A/B"
# A loses its corpus.txt: a rerun, given Top with a trailing slash, drops A's earlier copies,
# A/B with them, and goes on.
rm "$t/Top/A/corpus.txt"
dotnet run --project src -- "$t/Top/" "$t/out" >/dev/null
check "rerun after a corpus.txt is gone, Top/ given" "$? $(cd "$t/out" && find . | LC_ALL=C sort | tr '\n' ' ')" "0 . ./D ./D/corpus.txt "
echo "$pass passed, $fail failed"
[ "$fail" -eq 0 ]
