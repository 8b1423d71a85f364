/*
 * Packs byte payloads into a small container and unpacks them again. The payload is
 * LZ4-compressed, optionally AES-128 encrypted or XORed with a key, and prefixed by an 8-byte
 * header. FromText, FromJson and FromObject first turn their input into UTF-8 or BSON bytes and
 * pass them to From. ToText, ToJson and ToObject run To and convert the restored bytes back. JSON
 * and BSON are translated token by token through ExchangeJsonBson, and To only accepts data whose
 * header version equals CurrentVersion.
 */
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

using K4os.Compression.LZ4;

namespace IxmeZa
{
    public class CustomBinaryFile
    {
        public enum Encryption
        {
            None,
            AES128,
            XOR
        }

        /// <summary>
        /// Fixed 8-byte prefix of every packed file: byte 0 is the version, bytes 1 and 2 are
        /// written as zero and never read, byte 3 is the encryption mode, and bytes 4 to 7 hold
        /// ContentsSize in BitConverter's machine byte order.
        /// </summary>
        public struct Header
        {
            public static int Size => 8;

            /// <summary>
            /// Writes into the first Size bytes of an existing buffer, so From allocates the output
            /// with Header.Size bytes reserved in front before calling this.
            /// </summary>
            public void ToBytes(byte[] bytes)
            {
                bytes[0] = Version;
                bytes[1] = 0;
                bytes[2] = 0;
                bytes[3] = (byte)Encryption;

                var bContentsSize = BitConverter.GetBytes(ContentsSize);
                Array.Copy(bContentsSize, 0, bytes, 4, bContentsSize.Length);
            }

            public Header(byte[] bytes)
            {
                Version = bytes[0];
                Encryption = (Encryption)bytes[3];
                // ContentsSize is the uncompressed length, which To needs to size the LZ4 output
                // buffer.
                ContentsSize = BitConverter.ToInt32(bytes, 4);
            }

            public byte Version;
            public Encryption Encryption;
            public int ContentsSize;
        }

        static readonly byte CurrentVersion = 0x01;

        /// <summary>
        /// Built from the same key string as the AES mode; its length sets the period of the
        /// repeating XOR stream.
        /// </summary>
        static byte[] XOR_KEY = System.Text.Encoding.UTF8.GetBytes(AES.KEY);
        public static byte[] FromText(string original, Encryption encryption)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(original);
            return From(bytes, encryption);
        }

        public static string ToText(byte[] fileData)
        {
            var bytes = To(fileData);
            var fileText = System.Text.Encoding.UTF8.GetString(bytes);
            return fileText;
        }

        /// <summary>
        /// Objects are written as BSON before packing, and encryption defaults to AES128 here,
        /// while FromText and FromJson make the caller choose.
        /// </summary>
        public static byte[] FromObject<T>(T original, JsonSerializerSettings settings = null, Encryption encryption = Encryption.AES128)
        {
            byte[] data;
            using (var stream = new MemoryStream())
            using (var writer = new BsonWriter(stream))
            {
                var serializer = JsonSerializer.Create(settings);
                serializer.Serialize(writer, original);
                data = stream.ToArray();
            }

            return From(data, encryption);
        }

        private static byte[] From(byte[] original, Encryption encryption)
        {
            // LZ4 output can exceed the input for incompressible data, so the buffer is sized to
            // the codec's worst case and only the first compressSize bytes are used afterwards.
            var dest = new byte[LZ4Codec.MaximumOutputSize(original.Length)];
            var compressSize = LZ4Codec.Encode(original, 0, original.Length, dest, 0, dest.Length, LZ4Level.L00_FAST);

            if (compressSize < 0)
            {
                UnityEngine.Debug.LogErrorFormat("LZ4 compress fail");
                return null;
            }

            byte[] final;
            if (encryption == Encryption.AES128)
            {
                // Room for the header plus the ciphertext rounded down to whole blocks and one
                // more block. For a 16-byte block, compressSize 100 gives 96 + 16 + 8 = 120, and
                // compressSize 96 also gives 120, so an aligned input still gets a full extra
                // block.
                final = new byte[(compressSize / AES.BlockSize) * AES.BlockSize + AES.BlockSize + Header.Size];
                var encryptedSize = AES.Encrypt128(dest, 0, compressSize, final, Header.Size);
                encryptedSize += Header.Size;
                // If Encrypt128 wrote a different length than was reserved, the buffer would hold
                // unused or missing bytes, so the result is rejected with null.
                if (final.Length != encryptedSize)
                {
                    UnityEngine.Debug.LogErrorFormat("출력 버퍼 미스매치 {0}, {1}", final.Length, encryptedSize);
                    return null;
                }
            }
            else if (encryption == Encryption.XOR)
            {
                final = new byte[compressSize + Header.Size];
                var length = XOR_KEY.Length;
                // Byte i of the compressed data is XORed with key byte i mod key length, so the
                // key repeats; the matching loop in To reverses it.
                for (int i = 0; i < compressSize; i++)
                    final[i + Header.Size] = (byte)(dest[i] ^ XOR_KEY[i % length]);
            }
            else
            {
                final = new byte[compressSize + Header.Size];
                Array.Copy(dest, 0, final, Header.Size, compressSize);
            }

            var header = new Header();
            header.Version = CurrentVersion;
            header.Encryption = encryption;
            // Stores the pre-compression length, not compressSize, because decoding needs the
            // exact size of the original.
            header.ContentsSize = original.Length;
            header.ToBytes(final);
            return final;
        }

        private static byte[] To(byte[] fileData)
        {
            // Input must be at least Header.Size bytes long, because the header is read before any
            // check.
            var header = new Header(fileData);
            if(header.Version != CurrentVersion)
            {
                UnityEngine.Debug.LogErrorFormat("해당하는 BinaryFile의 버전이 {0}입니다. {1}이어야 합니다. 버전을 확인해주세요.", header.Version, CurrentVersion);
                return null;
            }

            byte[] srcFileData = null;
            int srcFileDataStart = 0;
            int srcFileDataLength = 0;
            int headerSize = Header.Size;
            if (header.Encryption == Encryption.AES128)
            {
                srcFileData = new byte[fileData.Length - headerSize];
                srcFileDataStart = 0;
                // The decrypted length, not the buffer length, bounds the LZ4 input, since the
                // buffer is sized to the ciphertext and the decrypted data can be shorter.
                srcFileDataLength = AES.Decrypt128(fileData, headerSize, fileData.Length - headerSize, srcFileData, 0);
            }
            else if (header.Encryption == Encryption.XOR)
            {
                srcFileData = new byte[fileData.Length - headerSize];
                srcFileDataStart = 0;
                srcFileDataLength = srcFileData.Length;
                var length = XOR_KEY.Length;
                for (int i = 0; i < srcFileDataLength; i++)
                    srcFileData[i] = (byte)(fileData[i + Header.Size] ^ XOR_KEY[i % length]);
            }
            else
            {
                // Unencrypted data is decoded straight from fileData at offset Header.Size, with
                // no copy.
                srcFileData = fileData;
                srcFileDataStart = headerSize;
                srcFileDataLength = fileData.Length - headerSize;
            }

            var original = new byte[header.ContentsSize];
            // The output array is sized from the header's ContentsSize, so the caller receives
            // exactly that many bytes.
            LZ4Codec.Decode(srcFileData, srcFileDataStart, srcFileDataLength, original, 0, original.Length);

            return original;
        }

        public static T ToObject<T>(byte[] fileData, JsonSerializerSettings settings = null) where T : class
        {
            var data = To(fileData);
            T result = null;
            using (var stream = new MemoryStream(data))
            using (var reader = new BsonReader(stream))
            {
                var type = typeof(T);
                // Collections are stored as a map from index to element, so they are read as
                // Dictionary<int, element> and rebuilt into the requested list or array type.
                if (type.IsArray || type.IsList())
                {
                    // 코드 생성에 의해 List<T>와 T[]를 대입할 수 있다고 해도
                    // Deserialize<T>의 T를 List<T>로 하면
                    // $type에 List가 나옵니다.
                    var childType = type.GetElementType();
                    // GetElementType is null for List<>, so the list's first generic argument is
                    // used instead.
                    childType = childType ?? type.GenericTypeArguments[0];
                    if (childType == null)
                        return null;

                    var dictType = typeof(Dictionary<,>)
                        .MakeGenericType(typeof(int), childType);

                    var idx2ValueMap = JsonSerializer.Create(settings)
                        .Deserialize(reader, dictType) as System.Collections.IDictionary;

                    if (idx2ValueMap == null)
                        return null;

                    var listType = typeof(List<>)
                        .MakeGenericType(childType);

                    var listResult = Activator.CreateInstance(listType) as System.Collections.IList;
                    if (listResult == null)
                        return null;

                    // Fills Count placeholder slots, null for reference types and a
                    // default-constructed value otherwise, so the index writes below can come in
                    // any order. Keys must run from 0 to Count-1; for example, keys 0, 1 and 2
                    // fill a three-slot list.
                    for (int i = 0; i < idx2ValueMap.Count; ++i)
                        listResult.Add(childType.IsClass ?
                            null : childType.InvokeDefaultConstructor());

                    foreach (int idx in idx2ValueMap.Keys)
                        listResult[idx] = idx2ValueMap[idx];

                    if (type.IsList())
                        result = listResult as T;
                    else
                    {
                        // For an array target, the rebuilt list is copied into a new array of the
                        // element type with the same length.
                        var arrayResult =
                            Activator.CreateInstance(childType.MakeArrayType(), listResult.Count) as Array;

                        listResult.CopyTo(arrayResult, 0);
                        result = arrayResult as T;
                    }
                }
                else
                {
                    var serializer = JsonSerializer.Create(settings);
                    result = serializer.Deserialize<T>(reader);
                }
            }
            return result;
        }

        //! JSON 에서 바이너리 규격으로 변경한다.
        public static byte[] FromJson(string original, Encryption encryption)
        {
            var bsonData = JsonToBson(original);
            return From(bsonData, encryption);
        }

        //! 바이너리 규격에서 JSON 규격으로 변경한다.
        public static string ToJson(byte[] fileData)
        {
            var bsonData = To(fileData);
            return BsonToJson(bsonData);
        }

        /// <summary>
        /// Copies one token, or a whole object, array or property with its value, from reader to
        /// writer. It returns false on an end token, None, a constructor token or Undefined, which
        /// lets callers loop until the current container closes.
        /// </summary>
        private static bool ExchangeJsonBson(JsonReader reader, JsonWriter writer, string propertyName = null)
        {
            reader.Read();
            var token = reader.TokenType;
            switch (token)
            {
                case JsonToken.PropertyName:
                    writer.WritePropertyName(reader.Value.ToString());
                    // Recursing here copies the value that follows the name, so a property and its
                    // value count as one step of the enclosing loop.
                    ExchangeJsonBson(reader, writer, reader.Value.ToString());
                    break;

                case JsonToken.StartObject:
                    writer.WriteStartObject();
                    // Loops until the nested call reads EndObject; that call returns false without
                    // writing anything, so WriteEndObject closes the object.
                    while (ExchangeJsonBson(reader, writer)) { }
                    writer.WriteEndObject();
                    break;

                case JsonToken.StartArray:
                    writer.WriteStartArray();
                    while (ExchangeJsonBson(reader, writer)) { }
                    writer.WriteEndArray();
                    break;

                case JsonToken.None:
                case JsonToken.EndObject:
                case JsonToken.EndArray:
                case JsonToken.StartConstructor:
                case JsonToken.EndConstructor:
                case JsonToken.Undefined:
                    return false;
                default:
                    writer.WriteValue(reader.Value);
                    break;
            }
            return true;
        }
        private static byte[] JsonToBson(string original)
        {
            using (StringReader jsonStream = new StringReader(original))
            using (JsonReader jsonReader = new JsonTextReader(jsonStream))
            using (MemoryStream binaryStream = new MemoryStream())
            using (BsonWriter binaryWriter = new BsonWriter(binaryStream))
            {
                // The first call copies the whole root value, and the next one reads None and
                // stops the loop.
                while (ExchangeJsonBson(jsonReader, binaryWriter)) { }
                binaryWriter.Flush();
                return binaryStream.ToArray();
            }
        }
        private static string BsonToJson(byte[] original)
        {
            using (MemoryStream binaryStream = new MemoryStream(original))
            using (JsonReader binaryReader = new BsonReader(binaryStream))
            using (StringWriter jsonStream = new StringWriter())
            using (JsonWriter jsonWriter = new JsonTextWriter(jsonStream)
            {
                IndentChar = ' ',
                Indentation = 2,
                Formatting = Formatting.Indented
            })
            {
                // Uses the same token copier as JsonToBson with the reader and writer kinds
                // swapped, and the output is indented by two spaces.
                while (ExchangeJsonBson(binaryReader, jsonWriter)) { }
                jsonWriter.Flush();
                return jsonStream.ToString();
            }
        }
    }
}
