#!/usr/bin/env python3
"""Test-only stand-in for WPF under Mono, never shipped: Mono's own WindowsBase, rebuilt beside the tests.

Mono's WindowsBase leaves Freezable.Freeze and Dispatcher.Invoke unimplemented (they throw) and lacks
Dispatcher.Invoke(Action). The program calls them from its view models (brush colours of rows, results
shown from worker threads). This disassembles Mono's WindowsBase, gives those members working bodies
(a freeze that keeps the object as it is; a dispatcher call that runs the delegate at once, on the
calling thread, which the dispatcher takes as its own: the tests have no dispatcher loop) and assembles it, unsigned, into the given folder, where
Mono takes it before its own. Without Mono's tools (monodis, ilasm) it does nothing.

usage: patch_windowsbase.py OUTPUT_DIR
"""
import os, re, shutil, subprocess, sys, tempfile

GAC = "/usr/lib/mono/gac/WindowsBase/4.0.0.0__31bf3856ad364e35/WindowsBase.dll"


def body(il):
    return "    {\n\t.maxstack 8\n" + "".join("\t%s\n" % line for line in il) + "    }"


def replace_body(text, start, end, header_re, make):
    """Gives each method of [start, end) whose header matches header_re the body make(params) returns."""
    seg = text[start:end]
    out, pos = [], 0
    for m in re.finditer(r"(\.method [^\n]*\n\s+(?:instance )?default [^\n]*?(\w+) \(([^\n]*)\)[^\n]*\n)(\s+\{.*?\n\s+\})", seg, re.S):
        if not re.search(header_re, m.group(1)):
            continue
        params = [p.strip() for p in m.group(3).split(",")] if m.group(3).strip() else []
        il = make(m.group(2), params)
        if il is None:
            continue
        out.append(seg[pos:m.start(4)])
        out.append(body(il))
        pos = m.end(4)
    out.append(seg[pos:])
    return text[:start] + "".join(out) + text[end:]


def dispatcher_call(name, params):
    """Invoke/BeginInvoke: run the delegate now with its arguments."""
    index = {p.split()[-1].strip("'"): i + 1 for i, p in enumerate(params)}
    if "method" not in index:
        return None
    il = ["ldarg.s %d" % index["method"]]
    if "args" in index and "arg" not in index:
        il.append("ldarg.s %d" % index["args"])
    elif "arg" in index:
        il += ["ldc.i4.1", "newarr [mscorlib]System.Object", "dup", "ldc.i4.0", "ldarg.s %d" % index["arg"], "stelem.ref"]
    else:
        il.append("ldnull")
    il.append("callvirt instance object class [mscorlib]System.Delegate::DynamicInvoke(object[])")
    if name == "BeginInvoke":
        il += ["pop", "ldnull"]
    il.append("ret")
    return il


def main(outdir):
    tools = [shutil.which("monodis"), shutil.which("ilasm")]
    if not all(tools) or not os.path.exists(GAC):
        return 0
    text = subprocess.run([tools[0], GAC], check=True, capture_output=True, text=True).stdout
    start = text.index(".class public auto ansi abstract beforefieldinit Freezable")
    end = text.index("end of class System.Windows.Freezable", start)
    text = replace_body(text, start, end, r"default void Freeze \(\)", lambda n, p: ["ret"])
    end = text.index("end of class System.Windows.Freezable", start)
    text = replace_body(text, start, end, r"default bool FreezeCore \(", lambda n, p: ["ldc.i4.1", "ret"])
    end = text.index("end of class System.Windows.Freezable", start)
    text = replace_body(text, start, end, r"default bool get_IsFrozen \(", lambda n, p: ["ldc.i4.0", "ret"])
    start = text.index(".class public auto ansi sealed beforefieldinit Dispatcher\n")
    end = text.index("end of class System.Windows.Threading.Dispatcher\n", start)
    text = replace_body(text, start, end, r"default [^\n]*? (?:Begin)?Invoke \(", dispatcher_call)
    # Every thread is taken as the dispatcher's own, so "am I on the UI thread?" checks pass where the call runs.
    end = text.index("end of class System.Windows.Threading.Dispatcher\n", start)
    text = replace_body(text, start, end, r"default bool CheckAccess \(\)", lambda n, p: ["ldc.i4.1", "ret"])
    end = text.index("end of class System.Windows.Threading.Dispatcher\n", start)
    text = replace_body(text, start, end, r"default void VerifyAccess \(\)", lambda n, p: ["ret"])
    end = text.index("end of class System.Windows.Threading.Dispatcher\n", start)
    text = replace_body(text, start, end, r"default class \[mscorlib\]System.Threading.Thread get_Thread \(\)",
                        lambda n, p: ["call class [mscorlib]System.Threading.Thread class [mscorlib]System.Threading.Thread::get_CurrentThread()", "ret"])
    end = text.index("end of class System.Windows.Threading.Dispatcher\n", start)
    close = text.rindex("  }", start, end)
    added = ""
    for extra in ["", ", valuetype System.Windows.Threading.DispatcherPriority priority"]:
        added += ("    .method public hidebysig instance default void Invoke (class [mscorlib]System.Action callback%s) cil managed\n" % extra
                  + body(["ldarg.1", "callvirt instance void class [mscorlib]System.Action::Invoke()", "ret"]) + "\n")
    added += ("    .method public hidebysig instance default !!TResult Invoke<TResult> (class [mscorlib]System.Func`1<!!TResult> callback) cil managed\n"
              + body(["ldarg.1", "callvirt instance !0 class [mscorlib]System.Func`1<!!TResult>::Invoke()", "ret"]) + "\n")
    text = text[:close] + added + text[close:]
    # Unsigned: Mono takes it from the tests' folder before the GAC.
    text = re.sub(r"\.publickey = \([^)]*\)\s*", "", text, count=1)
    with tempfile.TemporaryDirectory() as tmp:
        il = os.path.join(tmp, "WindowsBase.il")
        with open(il, "w") as f:
            f.write(text)
        subprocess.run([tools[1], "/dll", "/quiet", "/output:" + os.path.join(outdir, "WindowsBase.dll"), il], check=True, capture_output=True)
    return 0


if __name__ == "__main__":
    sys.exit(main(sys.argv[1]))
