namespace Melvezo {
    /// <summary>
    /// 확실한 Lazy초기화가 될수 있도록 Wrapper 클래스를 제공합니다.
    /// </summary>
    public class TlsCached<T> where T : class, new() {

        private TlsSlot<T> slot;
        private T cachedValue;

        public TlsCached(TlsSlot<T> slot_) {
            this.slot = slot_;
        }

        public T Get() {
            var valueRef = this.cachedValue;
            // While the cache is null, the slot is re-read on each call; once cached, slot values
            // set elsewhere stay hidden until Flush.
            if (valueRef == null) {
                this.cachedValue = valueRef = this.slot.Get();
            }
            return valueRef;
        }

        public void Set(T v) {
            this.cachedValue = v;
            this.slot.Set(v);
        }

        /// <summary>
        /// 캐싱값 또는 스롯값이 비었다면 new T()로 초기화
        /// </summary>
        public void GetOrNew() {
            var val = this.Get();
            if (val == null) {
                this.Set(new T());
            }
        }

        public void Flush() {
            this.cachedValue = null;
        }

        //if (TlsCachedVal) 형태로 바로 사용할 수 있도록
        public static implicit operator T(TlsCached<T> tls) {
            return tls.Get();
        }

    }
}
