#!/usr/bin/env python3
"""Shrinks the NotYetInBuild block of 001_Lanvafen/Lanvafen.csproj to the files that still fail.

Tries every listed file again, builds, takes out each file that reports an error, and repeats
until the build is clean; then writes the block back, one line a file with its first error.
Run from the repo root after adding missing classes: python3 .ci/update-build-list.py
"""
import re, subprocess, sys, os, html

PROJ = "001_Lanvafen/Lanvafen.csproj"
BEGIN = '''<ItemGroup Label="NotYetInBuild" Condition="'$(AllFiles)' != 'true'">'''
ERR = re.compile(r"^(.*?)\((\d+),(\d+)\): error (CS\d+): (.*?) \[")

def read():
    with open(PROJ, encoding="utf-8") as f:
        return f.read()

def write(text, removed):
    start = text.index(BEGIN) + len(BEGIN)
    end = text.index("</ItemGroup>", start)
    lines = []
    for path in sorted(removed):
        reason = removed[path].replace("--", "- -")
        lines.append(f'    <Compile Remove="{path}" /><!-- {html.escape(reason, quote=False)} -->')
    body = "\n" + "\n".join(lines) + ("\n  " if lines else "\n  ")
    with open(PROJ, "w", encoding="utf-8") as f:
        f.write(text[:start] + body + text[end:])

def build():
    r = subprocess.run(["dotnet", "build", PROJ, "-nologo", "-v", "q", "-clp:NoSummary",
                        "-p:TreatWarningsAsErrors=false"], capture_output=True, text=True)
    errs = {}
    srcdir = os.path.abspath("001_Lanvafen") + os.sep
    other = []
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if not m:
            if ": error " in line:
                other.append(line)
            continue
        path = os.path.abspath(m.group(1))
        if not path.startswith(srcdir):
            other.append(line)
            continue
        rel = path[len(srcdir):].replace(os.sep, "/")
        errs.setdefault(rel, f"{m.group(4)}: {m.group(5)}"[:160])
    return r.returncode, errs, other

def main():
    text = read()
    keep_out = set(a for a in sys.argv[1:])
    removed = {p: "" for p in keep_out}
    write(text, removed)
    for i in range(60):
        code, errs, other = build()
        if other:
            print("\n".join(sorted(set(other))[:40]))
            sys.exit("errors outside 001_Lanvafen/src: mend them first")
        if not errs:
            break
        removed.update(errs)
        print(f"round {i}: {len(errs)} files out, {len(removed)} in all", flush=True)
        write(read(), removed)
    write(read(), removed)
    code, errs, other = build()
    print(f"done: {len(removed)} files left out; build exit {code}")

if __name__ == "__main__":
    main()
