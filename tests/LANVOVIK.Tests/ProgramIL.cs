using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Mono.Cecil;
using Mono.Cecil.Cil;
using CilOpCode = Mono.Cecil.Cil.OpCode;
using EmitOpCode = System.Reflection.Emit.OpCode;

namespace LANVOVIK.Tests
{
    /// <summary>
    /// Mono has no WPF, so a class deriving from a WPF Window cannot even be loaded here. A method of such a
    /// class whose body uses no instance state and no WPF type (a checking rule) is run as the program wrote
    /// it: its IL is read from the built program and replayed in a dynamic method, the instance argument
    /// being null.
    /// </summary>
    internal static class ProgramIL
    {
        private static readonly Dictionary<short, EmitOpCode> OpCodesByValue = typeof(System.Reflection.Emit.OpCodes)
            .GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (EmitOpCode)f.GetValue(null)).ToDictionary(o => o.Value);

        public static Func<object[], object> Method(string assemblyFile, string typeName, string methodName)
        {
            ModuleDefinition module = ModuleDefinition.ReadModule(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile));
            MethodDefinition method = module.GetType(typeName).Methods.Single(m => m.Name == methodName);
            List<Type> parameters = method.Parameters.Select(p => Resolve(p.ParameterType)).ToList();
            if (!method.IsStatic)
                parameters.Insert(0, typeof(object));
            DynamicMethod dynamic = new DynamicMethod(methodName, Resolve(method.ReturnType), parameters.ToArray(), typeof(ProgramIL).Module, true);
            ILGenerator il = dynamic.GetILGenerator();
            LocalBuilder[] locals = method.Body.Variables.Select(v => il.DeclareLocal(Resolve(v.VariableType))).ToArray();
            Dictionary<Instruction, Label> labels = new Dictionary<Instruction, Label>();
            foreach (Instruction instruction in method.Body.Instructions)
            {
                foreach (Instruction target in (instruction.Operand as Instruction[] ?? new[] { instruction.Operand as Instruction }).Where(t => t != null))
                    if (!labels.ContainsKey(target))
                        labels[target] = il.DefineLabel();
            }
            foreach (Instruction instruction in method.Body.Instructions)
            {
                if (labels.TryGetValue(instruction, out Label here))
                    il.MarkLabel(here);
                EmitOpCode op = OpCodesByValue[instruction.OpCode.Value];
                switch (instruction.Operand)
                {
                    case null: il.Emit(op); break;
                    case string text: il.Emit(op, text); break;
                    case sbyte small: il.Emit(op, small); break;
                    case int number: il.Emit(op, number); break;
                    case Instruction target: il.Emit(op, labels[target]); break;
                    case Instruction[] targets: il.Emit(op, targets.Select(t => labels[t]).ToArray()); break;
                    case VariableDefinition local: il.Emit(op, locals[local.Index]); break;
                    case ParameterDefinition parameter: il.Emit(op, (short)(parameter.Index + (method.IsStatic ? 0 : 1))); break;
                    case MethodReference called:
                        Type owner = Resolve(called.DeclaringType);
                        Type[] types = called.Parameters.Select(p => Resolve(p.ParameterType)).ToArray();
                        il.Emit(op, owner.GetMethod(called.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance, null, types, null));
                        break;
                    default: throw new NotSupportedException(instruction.ToString());
                }
            }
            return args => dynamic.Invoke(null, args);
        }

        private static Type Resolve(TypeReference type)
        {
            string assembly = type.Scope is AssemblyNameReference name ? name.FullName : type.Module.Assembly.FullName;
            return Type.GetType(type.FullName + ", " + assembly, true);
        }
    }
}
