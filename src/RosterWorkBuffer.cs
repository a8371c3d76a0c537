using UnityEngine;

/*
* @brief
*	공용으로 사용하기 위해 필요한 size의 버퍼를 갖고 있는 클래스
*/
public class RosterWorkBuffer : Singleton< RosterWorkBuffer > {
    /// <summary>
    /// 10 MB, allocated on first access and kept until ReleaseBuffer.
    /// </summary>
    const int kSize = 10 * 1024 * 1024;

    byte[] _buffer;

    public byte[] Buffer
    {
        get
        {
            if( _buffer == null )
            {
                _buffer = new byte[ kSize ];
            }

            return _buffer;
        }
    }

    /// <summary>
    /// Drops the buffer and forces a collection, so the 10 MB is freed now rather than later.
    /// </summary>
    public void ReleaseBuffer()
    {
        _buffer = null;
        System.GC.Collect();
    }
}
