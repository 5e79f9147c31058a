// Colour modification of the Image Viewer. Each value runs 0..1; 0.5 leaves the image unchanged.
// brightness and colorModR/G/B shift by up to +-255, contrast scales by 0..2 around mid grey.
uniform sampler2D Texture0;
uniform float brightness;
uniform float contrast;
uniform float colorModR;
uniform float colorModG;
uniform float colorModB;

void main()
{
    vec3 c = texture2D(Texture0, gl_TexCoord[0].st).rgb;
    c += (brightness - 0.5) * 2.0;
    c = (c - 0.5) * (contrast * 2.0) + 0.5;
    c += vec3(colorModR, colorModG, colorModB) * 2.0 - 1.0;
    gl_FragColor = vec4(clamp(c, 0.0, 1.0), 1.0);
}
