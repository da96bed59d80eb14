/*
 * Writes C# source text for positional binary serializers. Reflection over the root types yields,
 * for each type reachable through their members, a static class BinarySerializer_ plus the short
 * type name, holding Deserialize(BinaryReader) and Serialize(BinaryWriter, T); these handle public
 * instance fields first, then public readable and writable properties. GenerateAll picks the roots
 * and writes the result to a file. GenerateSerializer runs GenerateSerializers for each root,
 * which fills the shared Serializers map and, through GenerateSerializerForFieldOrProperty,
 * recurses into the types of members and collection elements. The read and write lines for a
 * member are appended together in one pass, and the stream holds no names or type tags, so data
 * must be read with serializers generated from the same member layout that wrote it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BinarySerializer
{
    public class BinarySerializerGenerator
    {
        /// <summary>
        /// Each type listed here is a root: like every reachable type it gets Serialize and
        /// Deserialize, and it also gets the SerializeCollection and DeserializeCollection helpers
        /// that only roots receive. The relative path resolves against the process's current
        /// directory, and WriteAllText replaces any file already there.
        /// </summary>
        public static void GenerateAll()
        {
            var generator = new BinarySerializerGenerator();

            var types = new List<Type>();
            types.Add(typeof(Priderel.Core.Quality));
            types.Add(typeof(Priderel.Core.Area));
            types.Add(typeof(Priderel.Core.Event));
            types.Add(typeof(Priderel.Core.Exchange));
            types.Add(typeof(Priderel.Core.Persona));
            types.Add(typeof(Priderel.Core.Setting));
            types.Add(typeof(Priderel.Core.Domicile));
            types.Add(typeof(Priderel.Core.Prospect));
            types.Add(typeof(Priderel.Core.Bargain));

            var code = generator.GenerateSerializer(types);
            System.IO.File.WriteAllText("Assets/Code/BinarySerializer/BinarySerializer.cs", code);
        }
        
        /// <summary>
        /// Nested types report FullName as Outer+Inner, which is not valid in C# source; replacing
        /// + gives Outer.Inner, so generated code can name the type.
        /// </summary>
        private string GenerateFullNamespaceName(Type type)
        {
            return type.FullName.Replace("+",".");
        }

        /// <summary>
        /// Decides whether a collection element is read and written inline with one BinaryReader or
        /// BinaryWriter call, or through a generated BinarySerializer_ class. Anything outside this
        /// set, enums included, goes the second way and triggers GenerateSerializers for the
        /// element type.
        /// </summary>
        private bool isBasicType(Type type)
        {

            var isBasic = type == typeof(int);
            isBasic |=type == typeof(uint);
            isBasic |= type == typeof(short);
            isBasic |= type == typeof(ushort);
            isBasic |= type == typeof(byte);
            isBasic |= type == typeof(float);
            isBasic |= type == typeof(double);
            isBasic |= type == typeof(int);
            isBasic |= type == typeof(long);
            isBasic |= type == typeof(ulong);
            isBasic |= type == typeof(string);
            isBasic |= type == typeof(bool);

            return isBasic;
        }

        /// <summary>
        /// Returns the BinaryReader call that reads one value of a basic type, for list, array and
        /// set elements. Its callers reach it only after isBasicType has accepted the type, so they
        /// never hit the empty-string fallback. Elements are read with no presence flag here,
        /// unlike string members.
        /// </summary>
        private string GenerateReadForBasicType(Type type)
        {

            if (type == typeof(int))
            {
                return "bs.ReadInt32()";
            }
            else if (type == typeof(uint))
            {
                return "bs.ReadUInt32()";
            }
            else if (type == typeof(short))
            {
                return "bs.ReadInt16()";
            }
            else if (type == typeof(ushort))
            {
                return "bs.ReadUInt16()";
            }
            else if (type == typeof(byte))
            {
                return "bs.ReadByte()";
            }
            else if (type == typeof(float))
            {
                return "bs.ReadSingle()";
            }
            else if (type == typeof(double))
            {
                return "bs.ReadDouble()";
            }
            else if (type == typeof(long))
            {
                return "bs.ReadInt64()";
            }
            else if (type == typeof(ulong))
            {
                return "bs.ReadUInt64()";
            }
            else if (type == typeof(string))
            {
                return "bs.ReadString()";
            }
            else if (type == typeof(bool))
            {
                return "bs.ReadBoolean()";
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends the read statement for one member to reader and the matching write statement to
        /// writer, with o as the object and bs as the stream in the generated method. ParentType is
        /// the type that owns the member and steers the output in two cases. An enum parent means
        /// the member is the enum's underlying value. A Nullable`1 parent means the call comes from
        /// the Nullable branch below, so writes must unwrap .Value. Collections, nullables and user
        /// types call GenerateSerializers first, so the BinarySerializer_ class named by the
        /// emitted code will exist.
        /// </summary>
        private void GenerateSerializerForFieldOrProperty(Type ParentType, Type thisType, string name, StringBuilder writer, StringBuilder reader)
        {
            if (thisType == typeof(int))
            {
                // Reflection exposes an enum's value as its single public instance field, value__,
                // of the underlying integer type. When GenerateSerializers walks an enum, this
                // case replaces the whole object with a cast of the raw integer instead of
                // assigning a member.
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadInt32();");
                    writer.AppendLine("bs.Write((int)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt32();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt32();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(uint))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadUInt32();");
                    writer.AppendLine("bs.Write((uint)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt32();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt32();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(short))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadInt16();");
                    writer.AppendLine("bs.Write((short)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt16();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt16();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(ushort))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadUInt16();");
                    writer.AppendLine("bs.Write((ushort)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt16();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt16();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(byte))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadByte();");
                    writer.AppendLine("bs.Write((byte)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadByte();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadByte();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(float))
            {
                if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadSingle();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadSingle();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(double))
            {
                if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadDouble();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadDouble();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(long))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadInt64();");
                    writer.AppendLine("bs.Write((long)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt64();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadInt64();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(ulong))
            {
                if (ParentType.IsEnum)
                {
                    reader.AppendLine("o = (" + GenerateFullNamespaceName(ParentType) + ")bs.ReadUInt64();");
                    writer.AppendLine("bs.Write((ulong)o);");
                }
                else if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt64();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadUInt64();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType == typeof(string))
            {
                // Strings carry a bool presence flag before the text. When the flag is false
                // nothing is assigned, so the member keeps whatever the parameterless constructor
                // gave it.
                reader.AppendLine("if(bs.ReadBoolean())");
                reader.AppendLine("{");
                reader.AppendLine("o." + name + " = bs.ReadString();");
                reader.AppendLine("}");

                writer.AppendLine("if(o." + name + " != null)");
                writer.AppendLine("{");
                writer.AppendLine("bs.Write(true);");
                writer.AppendLine("bs.Write(o." + name + ");");
                writer.AppendLine("}");
                writer.AppendLine("else");
                writer.AppendLine("bs.Write(false);");

            }
            else if (thisType == typeof(bool))
            {
                if (ParentType.Name == "Nullable`1")
                {
                    reader.AppendLine("o." + name + " = bs.ReadBoolean();");
                    writer.AppendLine("bs.Write(o." + name + ".Value);");
                }
                else
                {
                    reader.AppendLine("o." + name + " = bs.ReadBoolean();");
                    writer.AppendLine("bs.Write(o." + name + ");");
                }
            }
            else if (thisType.Name == "List`1" || thisType.Name == "IList`1")
            {
                // Lists and ILists share one layout: a presence flag, an Int32 count, then each
                // element; an IList member is rebuilt as a List. For a List of int holding 4 and
                // 7, the writer emits true, 2, 4, 7, which BinaryWriter stores as 1 + 4 + 4 + 4 =
                // 13 bytes; a null list is the single false byte.
                var isBasic = false;
                var listType = thisType.GetGenericArguments()[0];
                if (isBasicType(listType))
                {
                    isBasic = true;
                }

                if (!isBasic)
                {
                    GenerateSerializers(thisType.GetGenericArguments()[0]);
                }

                reader.AppendLine("if(bs.ReadBoolean())");
                reader.AppendLine("{");
                reader.AppendLine("o." + name + " = new List<" + GenerateFullNamespaceName(listType) + ">();");
                // The name__Count prefix keeps the count locals of different members in the same
                // generated method from clashing; the loop variable i can repeat because each for
                // loop has its own scope.
                reader.AppendLine("int " + name + "__Count = bs.ReadInt32();");
                reader.AppendLine("for(int i = 0; i < " + name + "__Count ; ++i)");
                reader.AppendLine("{");
                if (isBasic)
                {
                    reader.AppendLine("\to." + name + ".Add(" + GenerateReadForBasicType(listType) + ");");
                }
                else
                {
                    reader.AppendLine("\to." + name + ".Add(BinarySerializer_" + listType.Name + ".Deserialize(bs));");
                }
                reader.AppendLine("}");
                reader.AppendLine("}");

                writer.AppendLine("if(o." + name + " != null)");
                writer.AppendLine("{");
                writer.AppendLine("bs.Write(true);");
                writer.AppendLine("bs.Write((Int32)o." + name + ".Count);");
                writer.AppendLine("foreach(var " + name + "__Element in o." + name + ")");
                writer.AppendLine("{");
                if (isBasic)
                {
                    writer.AppendLine("bs.Write(" + name + "__Element);");
                }
                else
                {
                    writer.AppendLine("\tBinarySerializer_" + listType.Name + ".Serialize(bs," + name + "__Element);");
                }
                writer.AppendLine("}");
                writer.AppendLine("}");
                writer.AppendLine("else");
                writer.AppendLine("bs.Write(false);");
            }
            else if (thisType.IsArray)
            {
                var arrayType = thisType.GetElementType();
                var isBasic = false;
                if (isBasicType(arrayType))
                {
                    isBasic = true;
                }

                if (!isBasic)
                {
                    GenerateSerializers(arrayType);
                }

                reader.AppendLine("if(bs.ReadBoolean())");
                reader.AppendLine("{");
                // Arrays use the list layout, but the reader must read the count before it can
                // allocate an array of that length.
                reader.AppendLine("int " + name + "__Count = bs.ReadInt32();");
                reader.AppendLine("o." + name + " = new " + GenerateFullNamespaceName(arrayType) + "[" + name + "__Count];");
                reader.AppendLine("for(int i = 0; i < " + name + "__Count ; ++i)");
                reader.AppendLine("{");
                if (isBasic)
                {
                    reader.AppendLine("\to." + name + "[i] = " + GenerateReadForBasicType(arrayType) + ";");
                }
                else
                {
                    reader.AppendLine("\to." + name + "[i] = BinarySerializer_" + arrayType.Name + ".Deserialize(bs);");
                }
                reader.AppendLine("}");
                reader.AppendLine("}");

                writer.AppendLine("if(o." + name + " != null)");
                writer.AppendLine("{");
                writer.AppendLine("bs.Write(true);");
                writer.AppendLine("bs.Write((Int32)o." + name + ".Length);");
                writer.AppendLine("foreach(var " + name + "__Element in o." + name + ")");
                writer.AppendLine("{");
                if (isBasic)
                {
                    writer.AppendLine("bs.Write(" + name + "__Element);");
                }
                else
                {
                    writer.AppendLine("\tBinarySerializer_" + arrayType.Name + ".Serialize(bs," + name + "__Element);");
                }
                writer.AppendLine("}");
                writer.AppendLine("}");
                writer.AppendLine("else");
                writer.AppendLine("bs.Write(false);");
            }
            else if (thisType.Name == "HashSet`1")
            {
                var isBasic = false;
                var listType = thisType.GetGenericArguments()[0];
                if (isBasicType(listType))
                {
                    isBasic = true;
                }

                if (!isBasic)
                {
                    GenerateSerializers(thisType.GetGenericArguments()[0]);
                }

                // Sets use the list layout. The reader restores them through Add, and the count
                // written is the set's own Count, so it matches the number of elements enumerated.
                reader.AppendLine("if(bs.ReadBoolean())");
                reader.AppendLine("{");
                reader.AppendLine("o." + name + " = new HashSet<" + GenerateFullNamespaceName(listType) + ">();");
                reader.AppendLine("int " + name + "__Count = bs.ReadInt32();");
                reader.AppendLine("for(int i = 0; i < " + name + "__Count ; ++i)");
                reader.AppendLine("{");
                if (isBasic)
                {
                    reader.AppendLine("\to." + name + ".Add(" + GenerateReadForBasicType(listType) + ");");
                }
                else
                {
                    reader.AppendLine("\to." + name + ".Add(BinarySerializer_" + listType.Name + ".Deserialize(bs));");
                }
                reader.AppendLine("}");
                reader.AppendLine("}");

                writer.AppendLine("if(o." + name + " != null)");
                writer.AppendLine("{");
                writer.AppendLine("bs.Write(true);");
                writer.AppendLine("bs.Write((Int32)o." + name + ".Count);");
                writer.AppendLine("foreach(var " + name + "__Element in o." + name + ")");
                writer.AppendLine("{");
                if (isBasic)
                {
                    writer.AppendLine("bs.Write(" + name + "__Element);");
                }
                else
                {
                    writer.AppendLine("\tBinarySerializer_" + listType.Name + ".Serialize(bs," + name + "__Element);");
                }
                writer.AppendLine("}");
                writer.AppendLine("}");
                writer.AppendLine("else");
                writer.AppendLine("bs.Write(false);");
            }
            else if (thisType.Name == "Nullable`1")
            {
                // A nullable member gets its own presence flag around the underlying value. The
                // recursive call below, made with the Nullable type as parent, emits the value's
                // read, and its write with .Value.
                var nullableType = thisType.GetGenericArguments()[0];

                // Runs for every underlying type, so an int? member also adds a
                // BinarySerializer_Int32 entry to the output.
                GenerateSerializers(nullableType);

                reader.AppendLine("if(bs.ReadBoolean())");
                reader.AppendLine("{");

                writer.AppendLine("if(o." + name + " != null)");
                writer.AppendLine("{");
                writer.AppendLine("bs.Write(true);");

                GenerateSerializerForFieldOrProperty(thisType, nullableType, name, writer, reader);

                reader.AppendLine("}");
                writer.AppendLine("}");
                writer.AppendLine("else");
                writer.AppendLine("bs.Write(false);");
            }
            else if (Assembly.GetAssembly(thisType).GetTypes().Contains(thisType))
            {
                GenerateSerializers(thisType);


                // Class members get a presence flag here, and the generated Deserialize and
                // Serialize for a class read and write another of their own. A non-null class
                // member therefore costs two true bytes before its fields; structs and enums get
                // neither.
                if (thisType.IsClass)
                {
                    reader.AppendLine("if(bs.ReadBoolean())");
                    reader.AppendLine("{");
                }
                reader.AppendLine("o." + name + " = BinarySerializer_" + thisType.Name + ".Deserialize(bs);");
                if (thisType.IsClass)
                {
                    reader.AppendLine("}");
                }

                if (thisType.IsClass)
                {
                    writer.AppendLine("if(o." + name + " != null)");
                    writer.AppendLine("{");
                    writer.AppendLine("bs.Write(true);");
                }

                // A nullable struct reaches here through the Nullable branch, and its Serialize
                // takes the struct itself, so the writer unwraps .Value.
                if (ParentType.Name == "Nullable`1")
                {
                    writer.AppendLine("BinarySerializer_" + thisType.Name + ".Serialize(bs, o." + name + ".Value);");
                }
                else
                {
                    writer.AppendLine("BinarySerializer_" + thisType.Name + ".Serialize(bs, o." + name + ");");
                }

                if (thisType.IsClass)
                {
                    writer.AppendLine("}");
                    writer.AppendLine("else");
                    writer.AppendLine("bs.Write(false);");
                }
            }
            else if (thisType.Name == "IEnumerable`1")
            {
                reader.AppendLine("//here it comes an enumerable");
                writer.AppendLine("//here it comes an enumerable");
            }
            else if (thisType.Name.StartsWith("Func`"))
            {
                reader.AppendLine("//here it comes a Func");
                writer.AppendLine("//here it comes a Func");
            }
        }

        /// <summary>
        /// Generated method text keyed by short type name and shared across every call on this
        /// generator. Keys persist between GenerateSerializer calls, so a second call re-emits all
        /// earlier types and does not regenerate any name already present. Two types with the same
        /// short name in different namespaces share one key, and only the first one seen gets a
        /// serializer.
        /// </summary>
        public Dictionary<string, string> Serializers = new Dictionary<string, string>();

        /// <summary>
        /// Builds Deserialize and Serialize for one type and stores them in Serializers; member
        /// handling may recurse back here for nested types.
        /// </summary>
        void GenerateSerializers(System.Type type)
        {
            if (Serializers.ContainsKey(type.Name))
            {
                return;
            }
            // The empty placeholder is set before walking members, so a type reached again through
            // its own members, directly or through a cycle, returns at the check above instead of
            // recursing without end.
            Serializers[type.Name] = string.Empty;

            var writer = new StringBuilder();
            var reader = new StringBuilder();

            reader.AppendLine("public static " + GenerateFullNamespaceName(type) + " Deserialize(BinaryReader bs)");
            reader.AppendLine("{");
            // The generated code needs an accessible parameterless constructor. It builds the
            // object before reading the presence flag, so a null record still constructs one
            // instance, which is then dropped.
            reader.AppendLine("" + GenerateFullNamespaceName(type) + " o = new " + GenerateFullNamespaceName(type) + "();");

            writer.AppendLine("public static void Serialize(BinaryWriter bs, " + GenerateFullNamespaceName(type) + " o)");
            writer.AppendLine("{");

            // Only reference types carry this leading flag; a false on the wire makes Deserialize
            // return null.
            if (!type.IsValueType)
            {
                reader.AppendLine("if(!bs.ReadBoolean()) return null;");
                writer.AppendLine("if(o == null) { bs.Write(false); return; } else { bs.Write(true); }");
            }

            // Fields are handled before properties, and within each group the order is whatever
            // reflection returns. Reader and writer lines come from the same loop, so they agree
            // within one generation run.
            foreach (var fieldInfo in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // The attribute is matched by type name, so any attribute class called
                // XmlIgnoreAttribute excludes the member.
                if (fieldInfo.GetCustomAttributes(true).FirstOrDefault(x => x.GetType().Name == "XmlIgnoreAttribute") != null)
                {
                    continue;
                }

                GenerateSerializerForFieldOrProperty(type, fieldInfo.FieldType, fieldInfo.Name, writer, reader);
            }

            foreach (var fieldInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (fieldInfo.GetCustomAttributes(true).FirstOrDefault(x => x.GetType().Name == "XmlIgnoreAttribute") != null)
                {
                    continue;
                }

                // Only properties with both a public getter and a public setter are serialized;
                // the reader could not assign read-only or computed ones.
                if (!fieldInfo.CanWrite) continue;
                if (!fieldInfo.CanRead) continue;
                if (fieldInfo.GetGetMethod()?.IsPublic != true) continue;
                if (fieldInfo.GetSetMethod()?.IsPublic != true) continue;
                GenerateSerializerForFieldOrProperty(type, fieldInfo.PropertyType, fieldInfo.Name, writer, reader);
            }

            reader.AppendLine("return o;");
            reader.AppendLine("}");
            writer.AppendLine("}");


            // Replaces the placeholder; the reader text comes first, then the writer text.
            Serializers[type.Name] =
                reader + "\n\n" + writer;
        }

        public string GenerateSerializer(System.Type type)
        {
            var types = new List<Type>();
            types.Add(type);
            return GenerateSerializer(types);
        }

        /// <summary>
        /// Generates every reachable serializer first, then assembles one source file with the
        /// usings the generated code needs and a BinarySerializer_ class for each entry in
        /// Serializers.
        /// </summary>
        public string GenerateSerializer(List<Type> types)
        {
            foreach (var type in types)
            {
                GenerateSerializers(type);
            }
            // Collection helpers are made only for the root types in the list; ToDictionary throws
            // if two roots share a short name.
            var collectionSerializers = types.ToDictionary(x => x.Name, GenerateCollectionSerializers);
            
            var all = new StringBuilder();

            all.AppendLine("using System;");
            all.AppendLine("using System.Collections.Generic;");
            all.AppendLine("using System.Linq;");
            all.AppendLine("using System.IO;");

            all.AppendLine("namespace BinarySerializer");
            all.AppendLine("{");

            all.AppendLine(string.Empty);

            foreach (var elem in Serializers)
            {
                all.AppendLine("public class BinarySerializer_" + elem.Key);
                all.AppendLine("{");
                all.Append(elem.Value);

                // A root's collection helpers go inside that root's class, after its Deserialize
                // and Serialize.
                if (collectionSerializers.ContainsKey(elem.Key))
                {
                    all.AppendLine(collectionSerializers[elem.Key]);
                    collectionSerializers.Remove(elem.Key);
                }

                all.AppendLine("}");
            }

            all.AppendLine("}");

            return all.ToString();
        }

        /// <summary>
        /// Emits SerializeCollection, which writes an Int32 count followed by each item through the
        /// type's Serialize. It also emits DeserializeCollection, which reads the count and returns
        /// a new List of that many items. A null class item is carried by the flag that the item's
        /// own Serialize writes.
        /// </summary>
        private string GenerateCollectionSerializers(Type type)
        {
            var writer = new StringBuilder();
            var reader = new StringBuilder();

            reader.AppendLine("public static List<" + GenerateFullNamespaceName(type) + "> DeserializeCollection(BinaryReader bs)");
            reader.AppendLine("{");
            reader.AppendLine("var c = new List<" + GenerateFullNamespaceName(type) + ">();");
            reader.AppendLine("var entityCount = bs.ReadInt32();");
            reader.AppendLine("for(var i =0; i < entityCount ; i++){");
            reader.AppendLine("c.Add(BinarySerializer_" + type.Name + ".Deserialize(bs));");
            reader.AppendLine("}");
            reader.AppendLine("return c;");
            reader.AppendLine("}");

            writer.AppendLine("public static void SerializeCollection(BinaryWriter bs, IEnumerable<" + GenerateFullNamespaceName(type) + "> c)");
            writer.AppendLine("{");
            // Count() may enumerate the sequence once to count it, and the foreach enumerates it
            // again, so the source must yield the same items both times.
            writer.AppendLine("bs.Write((Int32)c.Count());");
            writer.AppendLine("foreach(var o in c)");
            writer.AppendLine("{");
            writer.AppendLine("   BinarySerializer_" + type.Name + ".Serialize(bs, o);");
            writer.AppendLine("}");
            writer.AppendLine("}");
            return writer + "\n\n" + reader;
        }
    }
}
