/* Stand-in for gdi32's AddFontMemResourceEx under Mono (mapped by the dllmap in JalveRia.exe.config):
   it registers the font with fontconfig, the font engine that libgdiplus draws and measures with. */
#include <stdio.h>

extern int FcConfigAppFontAddFile(void *config, const unsigned char *file);

void *AddFontMemResourceEx(void *pbFont, unsigned int cbFont, void *pdv, unsigned int *pcFonts)
{
	char path[64];
	FILE *f;
	snprintf(path, sizeof path, "/tmp/gdi32-memfont-%u.ttf", cbFont);
	f = fopen(path, "wb");
	if (f == NULL)
		return NULL;
	fwrite(pbFont, 1, cbFont, f);
	fclose(f);
	if (!FcConfigAppFontAddFile(NULL, (const unsigned char *)path))
		return NULL;
	*pcFonts = 1;
	return pbFont;
}
