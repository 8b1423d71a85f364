using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Melvezo;
using Presentation = ClientMV.Presentation;
using Newtonsoft.Json.Converters;
using System.Text.RegularExpressions;

namespace ClientMV.StageFactory
{
    public abstract class WaveTakeBase
    {
        [JsonProperty]
        public string TakeName;
        /// <summary>
        /// This is not serialized; the converter fills it after deserialization.
        /// </summary>
        [JsonIgnore]
        public string Path { get; private set; }

        public abstract void CreateShots(WaveFactory factory, MissionInstructionData mission);
        public void SetPath(string path)
        {
            this.Path = path;
        }
    }

    public class WaveTakeBaseConverter : CustomCreationConverter<WaveTakeBase>
    {
        string jsonPath;
        public WaveTakeBaseConverter(string jsonPath_)
        {
            this.jsonPath = jsonPath_;
        }

        public override WaveTakeBase Create(Type objectType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The object is loaded first so its TakeName can choose the concrete type, which means
        /// Create is not used here. The stored path is jsonPath, "/", the reader path with each
        /// number padded to three digits, then the type name with no separator. For example,
        /// "Wave[2]" with Take1 gives ".../Wave[002]Take1".
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // reader에서는 지금 deserialize중인 class의 정보를 파악하기 위한 Load과정을 위한 Load
            var jsonObject = JObject.Load(reader);
            // 여기의 TakeName에는 value (Take명칭)
            string typeName = (string)jsonObject.Property(nameof(WaveTakeBase.TakeName));// 구체화된 class타입 속 TakeName 필드의 값을 따옴
            // Take classes must be nested inside WaveDataLoader, because the name is built in the
            // Outer+Inner form.
            typeName = typeof(WaveDataLoader).FullName + "+" + typeName; // IL2CPP 전환과 함께 최상단 클래스를 명시해주지 않으면 type을 얻지 못하는 이슈 생김
            Type type = Type.GetType(typeName); // 위에 결과값에 따라 Type을 얻음(Take1, Take2 ... )



            // 얻은 type을 통해 현재 json에 선언된 Key를 활용하여 값의 Path(Key)를 얻어옴
            // Top-Down 으로 Parsing한 Json층 구조를 활용하여 호출 관점을 얻는 작업
            // 예로 txt에 [Take:0]이라고 명시되어 있다면 Wave->Take->Take명->각각의 Mission->...Shot으로 해석됨
            string path = reader.Path;
            // 경로에 숫자들을 3자리 수로
            path = Regex.Replace(path, @"(\d+)", m => m.Value.PadLeft(3, '0'));
            // 여기의 value 역시 TakeName
            object tempInstance = jsonObject.ToObject(type);
            ((WaveTakeBase)tempInstance).SetPath(jsonPath + @"/" + path + type.Name);
            return tempInstance;
        }
    }
}
