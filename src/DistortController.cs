/*
 * Eases two distortion amounts toward integer targets at a constant rate and publishes them as the
 * global shader vector _Distort. It is a lazily created singleton rather than a component, so its
 * Update has to be called from elsewhere each frame. Init reads the axis factors and derives the
 * rates, CrossFade sets the targets, and reset zeroes the values and the vector but keeps the
 * rates.
 */
using UnityEngine;

public class DistortController
{
    private static DistortController s_instance;

    float y_bl;
    bool _isCross=false;
    float _dz=0,_dd=0;
    float z_bl;
    
    float z_d1,y_d1;

    float z_G,y_G;

    bool isCross_z=false,isCross_y=false;
    int _uz=0,_uy=0;
    public static DistortController Instance(){
        if(s_instance==null)
        {
            s_instance=new DistortController();

        }
        return s_instance;
    }
    
    public void Init()
    {
        this._isCross=false;
		
        this.y_bl= GlobalValueData.Instance().ty;
        this.z_bl= GlobalValueData.Instance().tz;

        this._dz=0;
        this._dd=0;

        this.z_G=0;
        this.y_G=0;
        this._dz=0;
        this._dd=0;
        
        // Each rate divides by its own axis factor, so a zero ty or tz gives an infinite rate.
        this.z_d1=0.0005f/z_bl;
        this.y_d1=0.002f/y_bl;

        Shader.SetGlobalVector ("_Distort", new Vector4 (0, 0, 0, 0));

    }
    
    public void reset() {       
        this._isCross=false;
        this.isCross_z=false;
        this.isCross_y=false;
        this._uz=0;
        this._uy=0;

        this._dz=0;
        this._dd=0;

        this.z_G=0;
        this.y_G=0;        
        this._dz=0;
        this._dd=0;

        Shader.SetGlobalVector ("_Distort", new Vector4 (0, 0, 0, 0));
    }

    public void Update()
    {
        if (_isCross) {
            if(isCross_z){
                // Each frame steps toward the target by deltaTime times the per-second rate.
                // Easing stops once the value is within one second's worth of that rate, e.g. with
                // tz at 0.01 the rate is 0.05 and z stops within 0.05 of its goal.
                int d=(_dz<z_G)?1:-1;
                this._dz+=Time.deltaTime*z_d1*d;
                if(Mathf.Abs(_dz-z_G)<=z_d1)
                    isCross_z=false;
            }
            if(isCross_y){
                int d=(_dd<y_G)?1:-1;
                this._dd+=Time.deltaTime*y_d1*d;
                if(Mathf.Abs(_dd-y_G)<=y_d1)
                    isCross_y=false;
            }
            
            // _isCross is cleared only by reset, so after the first CrossFade the vector is
            // written every frame, even when both axes are idle.
            Shader.SetGlobalVector ("_Distort", new Vector4 (this._dz, this._dd, 0, 0));
        }
    }
    /// <summary>
    /// Integer targets are scaled: z over 1000, y over 2000, e.g. 500 gives 0.5 and 0.25. Only the
    /// axes that changed restart easing; an axis still easing goes on.
    /// </summary>
    public void CrossFade(int z,int y)
    {        
        if (this._uz == z && this._uy == y)
            return;
        this.isCross_z = this.isCross_z || !(this._uz == z);
        this.isCross_y = this.isCross_y || !(this._uy == y);
        this._uz = z;
        this._uy = y;
        this.z_G = z/1000f;
        this.y_G = y/2000f;        
        
        
        this._isCross =true;
        
    }
}
